// Stands in for the Unity engine's textures and fonts: a texture keeps its pixels, nothing is rendered.
namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32,
	}

	public enum ScaleMode
	{
		ScaleAndCrop,
	}

	public enum TextAnchor
	{
		MiddleCenter,
	}

	public class Font : Object
	{
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		private readonly Color[] pixels;

		/// <summary>
		/// format and mipChain are ignored here; Unity honours both.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public int width { get; private set; }
		public int height { get; private set; }

		public void SetPixels(Color[] colors)
		{
			colors.CopyTo(pixels, 0);
		}

		public void Apply()
		{
			// nothing to upload: there is no graphics card here
		}
	}
}
