// Stand-in for the community script TextureScale: resizes the texture (the engine stand-in keeps no pixels, only the size).
using UnityEngine;

public class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		tex.width = newWidth;
		tex.height = newHeight;
	}
}
