// Stands in for the Unity engine's frame loop: the host runs the frames, the loop sends each behaviour its messages.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static bool isQuitRequested;

		public static bool IsRunning
		{
			get { return behaviours.Count > 0; }
		}

		internal static void Add(MonoBehaviour behaviour)
		{
			behaviours.Add(behaviour);
			Send(behaviour, "Awake");
		}

		internal static void RequestQuit()
		{
			isQuitRequested = true;
		}

		/// <summary>
		/// Runs one frame: Start where it is due, then Update, then OnGUI front-most first.
		/// </summary>
		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			foreach (var behaviour in behaviours.ToList())
			{
				if (behaviour.enabled && !behaviour.started)
				{
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
			foreach (var behaviour in behaviours.ToList())
			{
				if (behaviour.enabled)
				{
					Send(behaviour, "Update");
				}
			}
			GUI.Clear();
			foreach (var behaviour in behaviours.OrderBy(b => b.guiDepth).ToList())
			{
				if (behaviour.enabled)
				{
					GUI.depth = behaviour.guiDepth;
					Send(behaviour, "OnGUI");
					behaviour.guiDepth = GUI.depth;
				}
			}
			Input.EndFrame();
			if (isQuitRequested)
			{
				Quit();
			}
		}

		/// <summary>
		/// Ends the scene: OnDestroy on each behaviour, PlayerPrefs saved, the loop left empty.
		/// </summary>
		public static void Quit()
		{
			foreach (var behaviour in behaviours)
			{
				Send(behaviour, "OnDestroy");
			}
			PlayerPrefs.Save();
			PlayerPrefs.Unload();
			Application.lastOpenedURL = null;
			behaviours.Clear();
			isQuitRequested = false;
		}

		private static void Send(MonoBehaviour behaviour, string message)
		{
			var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
			{
				method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}
	}
}
