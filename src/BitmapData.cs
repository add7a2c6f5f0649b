/*
 * Wraps a flat row-major colour array with its size, so pixels can be read by coordinate.
 */
using UnityEngine;

public class BitmapData
{
  public 	int height,width;
	private Color[] pixels;
	public BitmapData (Color[] _pixels, int _width, int _height)
	{
		height = _height;
		width = _width;
		pixels = _pixels;
	}
	public BitmapData (Texture2D texture)
	{
		height = texture.height;
		width = texture.width;
		pixels = texture.GetPixels ();
	}
	public Color getPixelColor (int x, int y)
	{
		// Out-of-range coordinates are clamped to the edge, so with width 4, x=5 and y=1 give x=3
		// and index 1*4+3=7.
		if (x >= width) {
			x = width - 1;
		}
		if (y >= height) {
			y = height - 1;
		}
		if (x < 0) {
			x = 0;
		}
		if (y < 0) {
			y = 0;
		}
		return pixels [y * width + x];
	}
	
}
