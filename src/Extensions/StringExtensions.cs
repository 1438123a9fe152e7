using UnityEngine;

namespace Assets.Scripts.Extensions
{
	public static class StringExtensions
	{
		/// <summary>
		/// Lowers the style's font size, one step at a time, until the text fits the width.
		/// </summary>
		public static void CalcFontSize(this string text, GUIStyle style, float width)
		{
			var content = new GUIContent(text);
			while (style.fontSize > 1 && style.CalcSize(content).x > width)
			{
				style.fontSize--;
			}
		}
	}
}
