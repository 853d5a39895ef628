// Stand-in for the rest of the Unity engine that the scripts touch (namespace UnityEngine), not
// Unity itself: time, input fed by the start program, the orthographic camera and screen,
// PlayerPrefs kept in memory and in a file, audio and URL output written as lines, assets, the
// inspector attributes, and an Animation that fires its clip's end event.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public enum KeyCode
	{
		Escape,
		K,
	}

	public enum TouchPhase
	{
		Began,
	}

	/// <summary>Input as the start program feeds it: the pointer, its button, and key releases.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
		static bool pressed;

		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButton(int button) => pressed;
		public static bool GetKeyUp(KeyCode key) => released.Contains(key);

		public static void SetPointer(Vector3 position, bool isPressed)
		{
			mousePosition = position;
			pressed = isPressed;
		}

		/// <summary>The key reads as released during the next frame only.</summary>
		public static void ReleaseKey(KeyCode key) => released.Add(key);

		internal static void EndFrame() => released.Clear();
	}

	public static class Screen
	{
		public static int width => 720;
		public static int height => 1280;
	}

	/// <summary>An orthographic camera; screen pixels start at the bottom left.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main => Object.FindObjectOfType<Camera>() is Camera camera && camera.CompareTag("MainCamera") ? camera : null;

		float HalfWidth => orthographicSize * Screen.width / Screen.height;

		public Vector3 ViewportToWorldPoint(Vector3 position) => new Vector3(
			transform.position.x + (2 * position.x - 1) * HalfWidth, transform.position.y + (2 * position.y - 1) * orthographicSize, transform.position.z + position.z);

		public Vector3 WorldToScreenPoint(Vector3 position) => new Vector3(
			((position.x - transform.position.x) / HalfWidth + 1) / 2 * Screen.width, ((position.y - transform.position.y) / orthographicSize + 1) / 2 * Screen.height, position.z - transform.position.z);

		public Ray ScreenPointToRay(Vector3 position) =>
			new Ray(ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height)), Vector3.forward);
	}

	public static class Application
	{
		public static string bundleIdentifier { get; set; }
		public static void OpenURL(string url) => Console.WriteLine("url: " + url);
	}

	/// <summary>Saved values in memory; the start program loads them from a file and saves them back.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var value) ? int.Parse(value) : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value.ToString();
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var value) ? value : defaultValue;
		public static void SetString(string key, string value) => values[key] = value;
		public static void DeleteAll() => values.Clear();

		public static void Load(string path)
		{
			file = path;
			values.Clear();
			if (File.Exists(path))
				foreach (var line in File.ReadAllLines(path))
					values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
		}

		public static void Save()
		{
			if (file != null)
				File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public class AudioClip : Object
	{
		public string name;
		public float length { get; private set; }

		/// <summary>A blank clip of the given length.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	/// <summary>Plays nothing aloud: writes a line when a clip starts and when a playing source's volume changes.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float minDistance, maxDistance;
		public bool ignoreListenerVolume;
		float currentVolume = 1f;
		float playingUntil = float.NegativeInfinity;

		public bool isPlaying => Time.time < playingUntil;

		public float volume
		{
			get => currentVolume;
			set
			{
				if (isPlaying && value != currentVolume)
					Console.WriteLine($"audio: {name} volume {value:0.###}");
				currentVolume = value;
			}
		}

		public void Play()
		{
			playingUntil = loop ? float.PositiveInfinity : Time.time + clip.length;
			Console.WriteLine($"audio: {name} plays {clip.name}{(loop ? " looping" : "")} at volume {volume:0.###}");
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			playingUntil = Math.Max(playingUntil, Time.time + oneShot.length);
			Console.WriteLine($"audio: {name} plays {oneShot.name}");
		}
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height)
		{
		}
	}

	public class Sprite : Object
	{
		public Rect textureRect { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
			new Sprite { textureRect = rect, pixelsPerUnit = pixelsPerUnit };
	}

	public class ScriptableObject : Object
	{
	}

	/// <summary>Plays its one clip each time it is enabled and calls the clip's end event by name.</summary>
	public class Animation : MonoBehaviour
	{
		public float clipLength = 1f;
		public string endEventFunction;
		float played;

		void OnEnable() => played = 0;

		void Update()
		{
			played += Time.deltaTime;
			if (played >= clipLength)
				gameObject.SendMessage(endEventFunction);
		}
	}

	public class SerializeField : Attribute
	{
	}

	public class HideInInspector : Attribute
	{
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip)
		{
		}
	}

	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height)
		{
		}
	}

	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type)
		{
		}
	}
}
