// UnityEngine (the Unity engine), plain stand-in: the frame loop, scene loading, time, input, the
// screen and camera, sound, PlayerPrefs and resources. Engine is the part the host program drives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Runs frames as the engine does: Start once before a behaviour's first Update; each frame the
	/// physics step, then Update on active behaviours, then tweens; a level load at the frame's end.
	/// </summary>
	public static class Engine
	{
		private const float FrameTime = 1f / 60f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Action> nextFrameActions = new List<Action>();
		private static string pendingLevel;

		/// <summary>Builds the objects of the named scene; set by the host.</summary>
		public static Action<string> sceneBuilder;
		public static string loadedLevel;
		public static bool quitRequested;
		/// <summary>What the stand-ins were asked to do, in order; the host reads and clears it.</summary>
		public static readonly List<string> requests = new List<string>();

		internal static void Record(string request) => requests.Add(request);

		internal static void OnNextFrame(Action action) => nextFrameActions.Add(action);

		internal static void RequestLevel(string levelName) => pendingLevel = levelName;

		public static void LoadFirstScene(string levelName)
		{
			loadedLevel = levelName;
			sceneBuilder?.Invoke(levelName);
		}

		public static void Frame()
		{
			Time.smoothDeltaTime = FrameTime;
			Time.time += FrameTime;
			Action[] actions = nextFrameActions.ToArray();
			nextFrameActions.Clear();
			foreach (Action action in actions)
			{
				action();
			}
			foreach (MonoBehaviour behaviour in ActiveBehaviours())
			{
				if (!behaviour.started)
				{
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
			Physics2D.Step(FrameTime);
			foreach (MonoBehaviour behaviour in ActiveBehaviours())
			{
				if (behaviour.started && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
				{
					Send(behaviour, "Update");
				}
			}
			DG.Tweening.ShortcutExtensions.UpdateTweens(FrameTime);
			Input.mouseDown = false;
			Input.keysDown.Clear();
			if (pendingLevel != null)
			{
				string levelName = pendingLevel;
				pendingLevel = null;
				SwitchScene(levelName);
			}
		}

		/// <summary>A touch at a screen point, seen by the next frame.</summary>
		public static void Touch(Vector3 screenPoint)
		{
			Input.mousePosition = screenPoint;
			Input.mouseDown = true;
		}

		/// <summary>A key pressed and held for the next frame.</summary>
		public static void PressKey(KeyCode key) => Input.keysDown.Add(key);

		/// <summary>The app goes to the background and comes back.</summary>
		public static void Pause()
		{
			foreach (MonoBehaviour behaviour in ActiveBehaviours())
			{
				Send(behaviour, "OnApplicationPause", true);
			}
			foreach (MonoBehaviour behaviour in ActiveBehaviours())
			{
				Send(behaviour, "OnApplicationPause", false);
			}
		}

		// every scene object's behaviours get OnDestroy, then all go but the roots kept on load
		private static void SwitchScene(string levelName)
		{
			foreach (GameObject gameObject in objects.ToArray())
			{
				if (!Root(gameObject).keptOnLoad)
				{
					SendMessage(gameObject, "OnDestroy");
				}
			}
			foreach (GameObject gameObject in objects.ToArray())
			{
				if (!gameObject.destroyed && !Root(gameObject).keptOnLoad)
				{
					DestroyObject(gameObject, false);
				}
			}
			loadedLevel = levelName;
			sceneBuilder?.Invoke(levelName);
		}

		internal static void DestroyObject(GameObject gameObject, bool sendOnDestroy)
		{
			if (sendOnDestroy)
			{
				SendMessage(gameObject, "OnDestroy");
			}
			foreach (Transform child in gameObject.transform.children.ToArray())
			{
				DestroyObject(child.gameObject, sendOnDestroy);
			}
			gameObject.SetActive(false);
			gameObject.transform.parent?.children.Remove(gameObject.transform);
			gameObject.destroyed = true;
			foreach (Component component in gameObject.components)
			{
				component.destroyed = true;
			}
			objects.Remove(gameObject);
		}

		private static GameObject Root(GameObject gameObject)
		{
			Transform transform = gameObject.transform;
			while (transform.parent is not null)
			{
				transform = transform.parent;
			}
			return transform.gameObject;
		}

		private static List<MonoBehaviour> ActiveBehaviours()
		{
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject gameObject in objects.ToArray())
			{
				if (gameObject.activeInHierarchy)
				{
					foreach (Component component in gameObject.components)
					{
						if (component is MonoBehaviour behaviour)
						{
							behaviours.Add(behaviour);
						}
					}
				}
			}
			return behaviours;
		}

		internal static void SendMessage(GameObject gameObject, string message, params object[] arguments)
		{
			foreach (Component component in gameObject.components.ToArray())
			{
				if (component is MonoBehaviour behaviour)
				{
					Send(behaviour, message, arguments);
				}
			}
		}

		// behaviour messages are the scripts' own methods, found by name
		private static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
		{
			MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null && !behaviour.destroyed)
			{
				method.Invoke(behaviour, arguments);
			}
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
	}

	public static class Input
	{
		internal static bool mouseDown;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

		public static bool GetKey(KeyCode key) => keysDown.Contains(key);
	}

	public static class Application
	{
		public static SystemLanguage systemLanguage => SystemLanguage.English;

		// takes effect at the end of the frame
		public static void LoadLevel(string name) => Engine.RequestLevel(name);

		public static void Quit()
		{
			Engine.Record("quit");
			Engine.quitRequested = true;
		}

		public static void OpenURL(string url) => Engine.Record("url opened " + url);
	}

	public static class Screen
	{
		public static int width => 720;
		public static int height => 1280;
	}

	/// <summary>Orthographic camera; Camera.main is the one tagged MainCamera.</summary>
	public class Camera : Component
	{
		internal float orthographicSize = 5;

		public static Camera main
		{
			get
			{
				GameObject[] cameras = GameObject.FindGameObjectsWithTag("MainCamera");
				return cameras.Length > 0 ? cameras[0].GetComponent<Camera>() : null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 centre = transform.position;
			float halfWidth = orthographicSize * Screen.width / Screen.height;
			return new Vector3(centre.x + (position.x / Screen.width * 2 - 1) * halfWidth,
				centre.y + (position.y / Screen.height * 2 - 1) * orthographicSize, centre.z + position.z);
		}

		internal bool Sees(Vector3 point)
		{
			Vector3 centre = transform.position;
			float halfWidth = orthographicSize * Screen.width / Screen.height;
			return Math.Abs(point.x - centre.x) <= halfWidth && Math.Abs(point.y - centre.y) <= orthographicSize;
		}
	}

	public class Renderer : Component
	{
		// inside the main camera's view
		public bool isVisible => Camera.main is Camera camera && camera.Sees(transform.position);
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class AudioSource : Component
	{
		public bool mute;

		public void Play()
		{
			if (!mute)
			{
				Engine.Record("sound played " + name);
			}
		}

		public void Stop() => Engine.Record("sound stopped " + name);
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
	}

	public class Material : Object
	{
		public void SetFloat(string propertyName, float value) { }

		public void SetColor(string propertyName, Color value) { }
	}

	public class GUISkin : Object { }

	public static class Resources
	{
		// every prefab is a blank placeholder object, kept out of the scene
		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject placeholder = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			Engine.objects.Remove(placeholder);
			return placeholder;
		}
	}

	/// <summary>Values kept in a file that the host names, written on Save.</summary>
	public static class PlayerPrefs
	{
		private class Stored
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static string filePath;
		private static Stored stored = new Stored();

		public static void UseFile(string path)
		{
			filePath = path;
			stored = File.Exists(path) ? JsonSerializer.Deserialize<Stored>(File.ReadAllText(path)) : new Stored();
		}

		public static int GetInt(string key) => GetInt(key, 0);

		public static int GetInt(string key, int defaultValue) => stored.ints.TryGetValue(key, out int value) ? value : defaultValue;

		public static void SetInt(string key, int value) => stored.ints[key] = value;

		public static string GetString(string key) => stored.strings.TryGetValue(key, out string value) ? value : string.Empty;

		public static void SetString(string key, string value) => stored.strings[key] = value;

		public static void Save()
		{
			if (filePath != null)
			{
				File.WriteAllText(filePath, JsonSerializer.Serialize(stored));
			}
		}
	}
}
