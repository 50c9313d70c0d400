// A plain stand-in for the Unity engine: objects, components, their messages and coroutines.
// Nothing is rendered; where Unity would show something, a line is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		/// <summary>
		/// Destroying a component does nothing in this stub, and a GameObject goes at once; Unity
		/// removes the component too and delays destruction until the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject gameObject)
				gameObject.Kill();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			((target as GameObject) ?? ((Component)target).gameObject).keepOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type, bool includeInactive)
		{
			return GameObject.live.Where(g => includeInactive || g.activeSelf)
				.SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> live = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		internal bool destroyed;

		public bool activeSelf { get; private set; } = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			live.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			if (component is EventSystems.UIBehaviour && GetComponent<RectTransform>() == null)
				AddComponent<RectTransform>();
			if (activeSelf)
				component.Enable();
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value)
		{
			if (value == activeSelf || destroyed)
				return;
			activeSelf = value;
			Console.WriteLine("[" + name + "] " + (value ? "shown" : "hidden"));
			// Hiding sends no OnDisable in this stub, though Unity calls it on each enabled
			// component.
			if (value)
				foreach (Component component in components.ToArray())
					component.Enable();
		}

		internal void Kill()
		{
			if (destroyed)
				return;
			destroyed = true;
			live.Remove(this);
			foreach (Component component in components)
				if (component.awake)
					component.Send("OnDestroy");
		}
	}

	public class Component : Object
	{
		internal bool awake;
		internal bool started;

		public GameObject gameObject { get; internal set; }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		internal void Enable()
		{
			if (!awake)
			{
				awake = true;
				Send("Awake");
			}
			Send("OnEnable");
		}

		// Calls a message by name, public or private, as Unity does; an exception is printed and the frame goes on.
		internal void Send(string message)
		{
			MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try
			{
				method?.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
		}
	}

	public class MonoBehaviour : Component
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			if (coroutine.Step())
				Player.coroutines.Add(coroutine);
			return coroutine;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		int frame;
		double time;

		// Runs the routine to its next yield; false when it has ended or thrown.
		internal bool Step()
		{
			try
			{
				if (!routine.MoveNext())
					return false;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				return false;
			}
			frame = Player.frameCount;
			time = Player.clock.Elapsed.TotalSeconds;
			return true;
		}

		internal bool Ready()
		{
			switch (routine.Current)
			{
				case WaitForSeconds wait: return Player.clock.Elapsed.TotalSeconds - time >= wait.seconds;
				case WWW www: return www.isDone;
				// A yielded Coroutine also resumes here on the next frame; Unity waits until that
				// coroutine has finished.
				default: return Player.frameCount > frame;
			}
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// The stand-in's own: runs the frames that the Unity player would run.
	public static class Player
	{
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Stopwatch clock = Stopwatch.StartNew();
		internal static int frameCount;

		// One frame: Start where it is due, Update, the coroutines whose wait is over, then a scene load asked for.
		public static void RunFrame()
		{
			Component[] active = GameObject.live.Where(g => g.activeSelf).SelectMany(g => g.components).ToArray();
			foreach (Component component in active.Where(c => !c.started && !c.gameObject.destroyed))
			{
				component.started = true;
				component.Send("Start");
			}
			foreach (Component component in active.Where(c => c.gameObject.activeSelf && !c.gameObject.destroyed))
				component.Send("Update");
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				// Only a destroyed owner ends a coroutine here; Unity also stops it when the
				// owner's GameObject is deactivated.
				if (coroutine.owner.gameObject.destroyed || (coroutine.Ready() && !coroutine.Step()))
					coroutines.Remove(coroutine);
			}
			SceneManagement.SceneManager.EndFrame();
			frameCount++;
		}
	}
}
