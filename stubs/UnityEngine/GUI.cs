// Stands in for the Unity engine's immediate mode GUI: nothing is rendered, GUI keeps what this frame drew and hands a click to one button.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class GUIContent
	{
		public string text;

		public GUIContent(string text)
		{
			this.text = text;
		}
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap;

		/// <summary>
		/// A glyph is half the font size wide and the font size high.
		/// </summary>
		public Vector2 CalcSize(GUIContent content)
		{
			var lines = content.text.Split('\n');
			return new Vector2(lines.Max(line => line.Length) * fontSize / 2f, lines.Length * fontSize);
		}
	}

	public class GUISkin
	{
		public GUIStyle button = new GUIStyle();
	}

	public static class GUI
	{
		public static readonly List<(Rect rect, string text)> labels = new List<(Rect rect, string text)>();
		public static readonly List<(Rect rect, Texture texture)> textures = new List<(Rect rect, Texture texture)>();
		public static GUISkin skin = new GUISkin();
		public static int depth;

		private static readonly Stack<Vector2> groups = new Stack<Vector2>();
		private static Vector2 offset;

		public static void Label(Rect position, string text, GUIStyle style)
		{
			labels.Add((OnScreen(position), text));
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			textures.Add((OnScreen(position), image));
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			DrawTexture(position, image);
		}

		/// <summary>
		/// True when this frame's click lies in the button; the click is then taken.
		/// </summary>
		public static bool Button(Rect position, Texture image)
		{
			DrawTexture(position, image);
			if (Input.click == null || !OnScreen(position).Contains(Input.click.Value))
			{
				return false;
			}
			Input.click = null;
			return true;
		}

		public static void BeginGroup(Rect position)
		{
			groups.Push(offset);
			offset = new Vector2(offset.x + position.x, offset.y + position.y);
		}

		public static void EndGroup()
		{
			offset = groups.Pop();
		}

		internal static void Clear()
		{
			labels.Clear();
			textures.Clear();
		}

		private static Rect OnScreen(Rect position)
		{
			return new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height);
		}
	}
}
