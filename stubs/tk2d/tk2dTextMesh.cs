// Stand-in for 2D Toolkit 2.x text: tk2dTextMesh and tk2dFontData. Nothing is drawn; the text
// mesh keeps what it is given (text, colour, scale, font...), shown through the object's Renderer.
using UnityEngine;

/// <summary>A blank placeholder font.</summary>
public class tk2dFontData : Object { }

[RequireComponent(typeof(Renderer))]
public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int maxChars = 16;
    public int wordWrapWidth;
    public tk2dFontData font;
}
