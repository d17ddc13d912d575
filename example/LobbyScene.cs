// The engine's part: builds the lobby scene as the scene file would hold it and runs its frames from typed lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Drives the scene in place of the engine. Load builds the objects, runs Awake and Start, and
/// repeats empty frames until no coroutine is pending. Each Frame line then applies input, advances
/// time, runs Update, resumes due coroutines and runs OnGUI, in that order.
/// </summary>
public static class LobbyScene
{
	/// <summary>
	/// Coroutines waiting to resume, each paired with the Time.time at which it is due. Step adds
	/// entries and Frame removes and resumes the ones that are due.
	/// </summary>
	static readonly List<(IEnumerator routine, float at)> routines = new();

	public static void Main()
	{
		// Must be set before any line is read, because Frame flips the typed y into Input space as
		// Screen.height - y.
		Screen.width = 960; Screen.height = 640;
		Load();
		// One typed line is one frame. The loop stops at end of input or once Application.Quit has
		// set quit.
		for (string line; !Application.quit && (line = Console.ReadLine()) != null;) Frame(line);
	}

	/// <summary>
	/// Rebuilt on every call, so objects added or removed during a frame are seen by the next pass.
	/// ToList takes a copy, so a pass can change the scene without breaking its own loop.
	/// </summary>
	static List<MonoBehaviour> Behaviours() => GameObject.scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

	/// <summary>
	/// The stub Raycast treats localScale as the box size, so a sprite at x 100 is hit for x
	/// 40..160 and y 50..110.
	/// </summary>
	static GameObject Sprite(string name, float x)
	{
		var sprite = new GameObject(name);
		sprite.transform.position = new Vector3(x, 80, 0);
		sprite.transform.localScale = new Vector3(120, 60, 1);
		sprite.AddComponent<SpriteRenderer>();
		sprite.AddComponent<BoxCollider>();
		return sprite;
	}

	public static void Load()
	{
		var camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		var lobby = camera.AddComponent<Lobby>();
		lobby.buttonSize = new Vector2(100, 100);
		lobby.slotData = new[] { "Slot1", "Slot2", "Slot3", "Slot4", "ComingSoon Logo" }
			.Select(s => new LevelInfo { Icon = new Texture { name = s }, sceneName = s }).ToArray();
		lobby.lockTexture = new Texture { name = "Lock" };
		lobby.lockSize = new Vector2(40, 40);
		lobby.lockOffset = new Vector2(30, 30);
		lobby.CollectButticon = new Texture2D { name = "Collect", width = 100, height = 50 };
		lobby.myFontStyle = new GUIStyle();
		// Taken out of the scene after setup, so Load's Awake and Start pass skips this UserData
		// and the object serves only as a template.
		lobby.userData = new GameObject("UserData") { tag = "Player" };
		lobby.userData.AddComponent<UserData>();
		GameObject.scene.Remove(lobby.userData);
		// One ButtonInfo per FunctionType, at x = 100 + 150 * index: BuyCoins at 100, Rateapp at
		// 250, Moreapp at 400.
		lobby.buttonInfoLobby = Enum.GetValues<FunctionType>()
			.Select((type, i) => new ButtonInfo { sprite = Sprite(type.ToString(), 100 + 150 * i), functionType = type }).ToArray();
		foreach (var name in new[] { "LoadingAnim", "playhereanim" })
		{
			var anim = new GameObject(name);
			anim.AddComponent<Renderer>();
			anim.AddComponent<AnimatedTextureUV>();
		}
		// Frame unloads the scene whenever this name differs from "lobby".
		Application.loadedLevelName = "lobby";
		var behaviours = Behaviours();
		// Every Awake runs before any Start. The list is taken before Awake, so objects created
		// during Awake get no Start here.
		foreach (var b in behaviours) b.Call("Awake");
		// A Start that returns an IEnumerator becomes a coroutine and takes its first step at
		// once. The empty frames that follow run until every pending coroutine has finished.
		foreach (var b in behaviours) if (b.Call("Start") is IEnumerator routine) Step(routine);
		while (routines.Count > 0) Frame("");
	}

	static void Step(IEnumerator routine)
	{
		// A WaitForSeconds yield is due that many seconds later: waiting 2 at time 0.3 makes it
		// due at 2.3. Any other yield is due now, so it resumes on the next frame.
		if (routine.MoveNext()) routines.Add((routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
	}

	public static void Frame(string line)
	{
		var words = line.Split(' ');
		float delta = 0.1f;
		// Key and click flags last one frame only, so a click counts only on its own line.
		Input.keyDown = null;
		Event.current.click = Input.mouseButtonDown = false;
		switch (words[0])
		{
			case "click":
			case "hover":
				// Typed coordinates are GUI space with y pointing down. With "click 480 200" at
				// height 640, Input.mousePosition.y becomes 440.
				float x = float.Parse(words[1], CultureInfo.InvariantCulture), y = float.Parse(words[2], CultureInfo.InvariantCulture);
				Event.current.screenMousePosition = new Vector2(x, y);
				Input.mousePosition = new Vector3(x, Screen.height - y, 0);
				Event.current.click = Input.mouseButtonDown = words[0] == "click";
				break;
			case "escape": Input.keyDown = "escape"; break;
			case "wait": delta = float.Parse(words[1], CultureInfo.InvariantCulture); break;
			case "pause": foreach (var b in Behaviours()) b.Call("OnApplicationPause"); break;
			// Unload keeps objects registered by DontDestroyOnLoad, so they survive the reload.
			case "lobby": Unload(); Load(); break;
		}
		Time.time += delta;
		// Cleared before the frame's passes, so Show and the tests see only this frame's OnGUI
		// controls.
		GUI.drawn.Clear();
		foreach (var b in Behaviours()) b.Call("Update");
		var due = routines.Where(r => Time.time >= r.at).ToList();
		// Due entries are removed before they are stepped, so Step can add them back with a new
		// time.
		routines.RemoveAll(due.Contains);
		foreach (var r in due) Step(r.routine);
		foreach (var b in Behaviours()) b.Call("OnGUI");
		if (words[0] == "show") Show();
		// A level change made during this frame clears everything not kept once the frame ends.
		if (Application.loadedLevelName != "lobby") Unload();
	}

	static void Unload() => GameObject.scene.RemoveAll(g => !UnityEngine.Object.kept.Contains(g));

	static void Show()
	{
		foreach (var c in GUI.drawn) Console.WriteLine($"{c.kind} {c.rect} {c.text}");
		foreach (var g in GameObject.scene.Where(g => g.renderer))
		{
			var m = g.renderer.material;
			// A material prints "grey" only if its color exactly equals Color.gray; any other
			// color prints "white".
			Console.WriteLine($"{g.name} {(g.renderer.enabled ? "shown" : "hidden")} offset {m.mainTextureOffset} scale {m.mainTextureScale} {(m.color == Color.gray ? "grey" : "white")}");
		}
	}
}
