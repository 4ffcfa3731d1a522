/*
 * Plain value types: a float span, and a ground tile's transform, sprite and start point.
 */
using System;
using UnityEngine;

internal struct Range
{
	public float min;
	public float max;
}

internal struct Ground
{
	public Transform tr;
	public UISprite sprite;
	public Point start;
}
