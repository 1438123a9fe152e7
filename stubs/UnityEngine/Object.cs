// Stands in for the Unity engine: objects, components and behaviours; AddComponent hands behaviours to the frame loop.
using System;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal int guiDepth;
	}

	public class GameObject : Object
	{
		public GameObject(string name)
		{
			this.name = name;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			var behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				EngineLoop.Add(behaviour);
			}
			return component;
		}
	}

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// Only prints the object's name, where Unity plays the source's clip.
		/// </summary>
		public void Play()
		{
			Console.WriteLine("sound: " + name);
		}
	}
}
