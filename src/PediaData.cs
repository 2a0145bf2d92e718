/*
 * Data shapes for Pedia entries. Each named entry has pages, and each page places sprite images
 * and text blocks by position and scale, with text bounded by MaxChars and WordWrapWidth.
 */
using UnityEngine;
using System.Collections.Generic;

public class PediaData
{
	public string Name;
	public List<PediaPage> Pages;
}

public class PediaPage
{
	public int Index;
	public List<PediaContentImage> Images;
	public List<PediaContentText> Texts;
}

public class PediaContentImage
{
	public string SpriteName;
	public float PositionX;
	public float PositionY;
	public float ScaleX;
	public float ScaleY;
}

public class PediaContentText
{
	public string FontName;
	public float PositionX;
	public float PositionY;
	public float ScaleX;
	public float ScaleY;
	public int MaxChars;
	public int WordWrapWidth;
	public string Text;
}
