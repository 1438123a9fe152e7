using UnityEngine;

namespace Assets.Scripts.Extensions
{
	public static class Texture2DExtensions
	{
		/// <summary>
		/// Fills every pixel of the texture with the color and applies it.
		/// </summary>
		public static void ForceSetPixels(this Texture2D texture, Color color)
		{
			var pixels = new Color[texture.width * texture.height];
			for (var i = 0; i < pixels.Length; i++)
			{
				pixels[i] = color;
			}
			texture.SetPixels(pixels);
			texture.Apply();
		}
	}
}
