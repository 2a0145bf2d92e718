/*
 * Names the child sprites that together form one expression.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class VisualNovelExpression
{
    public string Name;
    public List<string> Elements;
}
