// A plain stand-in for the Unity engine, not Unity: only the members that src/ and example/ call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		public static readonly HashSet<Object> kept = new();
		/// <summary>
		/// Only a null check here, unlike Unity, where a destroyed object also tests false.
		/// </summary>
		public static implicit operator bool(Object o) => o != null;
		public static void DontDestroyOnLoad(Object target) => kept.Add(target);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// The cast throws for any Object that is not a GameObject, unlike Unity, which can
			// instantiate components and assets as well.
			var from = (GameObject)original;
			var clone = new GameObject(from.name + "(Clone)") { tag = from.tag };
			clone.transform.position = position; clone.transform.rotation = rotation; clone.transform.localScale = from.transform.localScale;
			foreach (var c in from.components) { var copy = (Component)c.MemberwiseClone(); copy.gameObject = clone; clone.components.Add(copy); }
			foreach (var b in clone.components.OfType<MonoBehaviour>().ToList()) b.Call("Awake");
			return clone;
		}
	}

	public class GameObject : Object
	{
		public static readonly List<GameObject> scene = new();
		public readonly List<Component> components = new();
		public string tag = "Untagged";
		public readonly Transform transform;
		public GameObject(string name) { this.name = name; transform = new Transform { gameObject = this }; scene.Add(this); }
		public Renderer renderer => GetComponent<Renderer>();
		public static GameObject Find(string name) => scene.Find(g => g.name == name);
		public static GameObject FindWithTag(string tag) => scene.Find(g => g.tag == tag);
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.renderer;
		public Camera camera => gameObject.GetComponent<Camera>();
	}

	public class MonoBehaviour : Component
	{
		public object Call(string method) => GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(this, null);
		/// <summary>
		/// Runs the method at once and ignores the delay, unlike Unity, which calls it after time
		/// seconds.
		/// </summary>
		public void Invoke(string methodName, float time) => Call(methodName);
		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component { public Vector3 position, localScale = new(1, 1, 1); public Quaternion rotation; }
	public class BoxCollider : Component { }
	public class Renderer : Component { public bool enabled = true; public Material material = new(); }
	public class SpriteRenderer : Renderer { }
	public class Material
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset, mainTextureScale = new(1, 1);
		public void SetTextureOffset(string propertyName, Vector2 offset) => mainTextureOffset = offset;
		public void SetTextureScale(string propertyName, Vector2 scale) => mainTextureScale = scale;
	}
	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture { }
	public class GUISkin : Object { }
	/// <summary>
	/// Ignores the name and returns a default style, unlike Unity, which looks the style up by name
	/// in the current skin.
	/// </summary>
	public class GUIStyle { public static implicit operator GUIStyle(string name) => new(); }

	public record struct Color(float r, float g, float b, float a)
	{
		public static Color white => new(1, 1, 1, 1);
		public static Color gray => new(0.5f, 0.5f, 0.5f, 1);
	}
	public record struct Vector2(float x, float y)
	{
		public void Set(float newX, float newY) { x = newX; y = newY; }
		public override string ToString() => $"{x},{y}";
	}
	public record struct Vector3(float x, float y, float z);
	public struct Quaternion { }
	public record struct Rect(float x, float y, float width, float height)
	{
		public float right => x + width;
		public float top => y;
		public bool Contains(Vector2 point) => point.x >= x && point.x < right && point.y >= y && point.y < y + height;
		public override string ToString() => $"{x},{y} {width}x{height}";
	}
	public struct Ray { public Vector3 origin; }
	public struct RaycastHit { public Transform transform; }

	public class Camera : Component
	{
		/// <summary>
		/// The origin is the camera position plus the screen point, one world unit per pixel,
		/// unlike Unity, which uses the camera's projection.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) => new() { origin = new(transform.position.x + position.x, transform.position.y + position.y, transform.position.z) };
	}

	public static class Physics
	{
		/// <summary>
		/// Ignores the ray's direction and only tests whether its origin lies in a box the size of
		/// localScale, unlike Unity, which casts along the ray against collider shapes.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			var hit = GameObject.scene.Find(g => g.GetComponent<BoxCollider>() && ray.origin.z <= g.transform.position.z && g.transform.position.z - ray.origin.z <= maxDistance
				&& Math.Abs(ray.origin.x - g.transform.position.x) <= g.transform.localScale.x / 2 && Math.Abs(ray.origin.y - g.transform.position.y) <= g.transform.localScale.y / 2);
			hitInfo = new RaycastHit { transform = hit?.transform };
			return hit != null;
		}
	}

	public record Control(string kind, Rect rect, string text);

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static GUISkin skin;
		public static readonly List<Control> drawn = new();
		internal static Vector2 origin;
		static bool Draw(string kind, Rect position, string text)
		{
			drawn.Add(new(kind, position with { x = position.x + origin.x, y = position.y + origin.y }, text));
			// Reports a click on the same frame it happens, unlike Unity's GUI.Button, which
			// returns true when the mouse is released over the button.
			return Event.current.click && position.Contains(Event.current.mousePosition);
		}
		public static bool Button(Rect position, string text) => Draw("Button", position, text);
		public static bool Button(Rect position, Texture image) => Draw("Button", position, image.name);
		public static void Label(Rect position, string text) => Draw("Label", position, text);
		public static void Label(Rect position, string text, GUIStyle style) => Draw("Label", position, text);
		public static void Label(Rect position, Texture image) => Draw("Label", position, image.name);
		static void Begin(string kind, Rect position, string text) { Draw(kind, position, text); origin = new(origin.x + position.x, origin.y + position.y); }
		public static void BeginGroup(Rect position, string text, GUIStyle style) => Begin("Group", position, text);
		/// <summary>
		/// Resets the offset to zero rather than going back to the enclosing group, unlike Unity.
		/// </summary>
		public static void EndGroup() => origin = default;
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Begin("Window", clientRect, text);
			func(id);
			EndGroup();
			return clientRect;
		}
	}

	public class Event
	{
		public static readonly Event current = new();
		public Vector2 screenMousePosition;
		public bool click;
		public Vector2 mousePosition => new(screenMousePosition.x - GUI.origin.x, screenMousePosition.y - GUI.origin.y);
	}

	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;
		static Dictionary<string, string> Prefs => prefs ??= File.Exists(FileName)
			? File.ReadAllLines(FileName).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new();
		/// <summary>
		/// Writes the file on every set, unlike Unity, which saves on Save or on quit.
		/// </summary>
		static void Set(string key, string value) { Prefs[key] = value; File.WriteAllLines(FileName, prefs.Select(p => p.Key + "=" + p.Value)); }
		public static string GetString(string key) => Prefs.GetValueOrDefault(key, "");
		public static int GetInt(string key) => Prefs.TryGetValue(key, out var v) ? int.Parse(v) : 0;
		public static float GetFloat(string key) => Prefs.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0;
		public static void SetString(string key, string value) => Set(key, value);
		public static void SetInt(string key, int value) => Set(key, value.ToString());
		public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
		public static void DeleteAll() { prefs = new(); File.Delete(FileName); }
	}

	public static class Screen { public static int width, height; }
	public static class Time { public static float time; }
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseButtonDown;
		public static string keyDown;
		public static bool GetKeyDown(string name) => keyDown == name;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseButtonDown;
	}
	public static class Application
	{
		public static string loadedLevelName, openedURL;
		public static bool quit;
		public static void Quit() { Debug.Log("Quit"); quit = true; }
		/// <summary>
		/// Only records the name, unlike Unity, which loads the scene. Unloading is done by
		/// LobbyScene.Frame.
		/// </summary>
		public static void LoadLevel(string name) { Debug.Log("LoadLevel " + name); loadedLevelName = name; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); openedURL = url; }
	}
	public static class Debug { public static void Log(object message) => Console.WriteLine(message); }
	public class WaitForSeconds { public readonly float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }
	public class ExecuteInEditMode : Attribute { }
	public class HideInInspector : Attribute { }
}
