// Stands in for the Unity engine's time, screen, application, player prefs and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application
	{
		public static string lastOpenedURL { get; internal set; }

		/// <summary>
		/// Only prints and records the link, where Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
			Console.WriteLine("open: " + url);
		}

		public static void Quit()
		{
			EngineLoop.RequestQuit();
		}
	}

	/// <summary>
	/// Kept in memory; Save writes them to a file in the working folder, read back at the next start.
	/// </summary>
	public static class PlayerPrefs
	{
		/// <summary>
		/// Prefs go to a key=value text file in the working folder, not where Unity stores them.
		/// </summary>
		private const string FileName = "PlayerPrefs.txt";
		private static Dictionary<string, int> values;

		private static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, int>();
					if (File.Exists(FileName))
					{
						foreach (var line in File.ReadAllLines(FileName))
						{
							var pair = line.Split('=');
							values[pair[0]] = int.Parse(pair[1]);
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key)
		{
			int value;
			return Values.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void Save()
		{
			File.WriteAllLines(FileName, Values.Select(pair => pair.Key + "=" + pair.Value));
		}

		internal static void Unload()
		{
			values = null;
		}
	}

	public class WWW
	{
		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}
