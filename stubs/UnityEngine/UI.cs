// A plain stand-in for the Unity engine: UI components, the event system, scene loading and the analytics service.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Image : UIBehaviour
	{
		public Sprite sprite { get; set; }
	}

	public class Text : UIBehaviour
	{
		string shown;

		public string text
		{
			get { return shown; }
			set
			{
				shown = value;
				Console.WriteLine("[Text] " + gameObject.name + ": " + value);
			}
		}
	}

	public class Button : UIBehaviour
	{
		public void Select()
		{
			EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}
}

namespace UnityEngine.EventSystems
{
	// A UI component's GameObject carries a RectTransform, as in Unity.
	public class UIBehaviour : MonoBehaviour
	{
	}

	public class EventSystem
	{
		public static EventSystem current = new EventSystem();

		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected)
		{
			currentSelectedGameObject = selected;
			if (selected != null)
				Console.WriteLine("[Selected] " + selected.name);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The stand-in's own: whoever builds the scenes (the example) is handed the name of the scene to load.
		public static Action<string> BuildScene;

		static string pending;

		public static void LoadScene(string sceneName)
		{
			pending = sceneName;
		}

		// At the end of the frame every object not kept on load goes, and the new scene is built.
		internal static void EndFrame()
		{
			if (pending == null)
				return;
			string sceneName = pending;
			pending = null;
			Console.WriteLine("[LoadScene] " + sceneName);
			foreach (GameObject gameObject in GameObject.live.Where(g => !g.keepOnLoad).ToArray())
				gameObject.Kill();
			BuildScene?.Invoke(sceneName);
		}
	}
}

namespace UnityEngine.Analytics
{
	// The analytics service's stand-in: it prints the event and its data.
	public static class AnalyticsEvent
	{
		public static void Custom(string customEventName, IDictionary<string, object> eventData)
		{
			Console.WriteLine("[Analytics] " + customEventName + " {" + string.Join(", ", eventData.Select(pair => pair.Key + ": " + pair.Value)) + "}");
		}
	}
}
