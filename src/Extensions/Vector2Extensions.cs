using UnityEngine;

namespace Assets.Scripts.Extensions
{
	public static class Vector2Extensions
	{
		/// <summary>
		/// Turns a touch position, origin bottom-left, into GUI coordinates, origin top-left.
		/// </summary>
		public static Vector2 InvertY(this Vector2 position)
		{
			return new Vector2(position.x, Screen.height - position.y);
		}
	}
}
