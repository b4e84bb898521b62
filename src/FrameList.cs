/*
 * Holds one x, y position with a colour.
 */
using UnityEngine;
using Parse;



class FrameList
{
	public float    x, y;
	public Color	c;
	public FrameList(float x, float y, Color c)
	{ this.x = x; this.y = y; this.c = c; }
}
