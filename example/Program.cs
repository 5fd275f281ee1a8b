// The host's part, which Unity's scene and player do: builds one mission from the game's own classes, then
// turns typed commands into mouse and keys and runs the stand-in engine's frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program {
	
	/// <summary>
	/// The first argument, if any, is the level number (int.Parse throws on other text); then each
	/// input line runs as one command until input ends.
	/// </summary>
	public static void Main(string[] args){
		Build(args.Length > 0 ? int.Parse(args[0]) : 1);
		for (string line; (line = Console.ReadLine()) != null; ) Command(line);
	}
	
	static Texture Tex(string name){ return new Texture { name = name, width = 64, height = 64 }; }
	static AudioClip Clip(string name){ return new AudioClip { name = name }; }
	/// <summary>
	/// Prefabs start inactive, so the engine neither wakes, starts nor updates them, Physics
	/// ignores their boxes, and NewScene keeps them.
	/// </summary>
	static GameObject Prefab(string name){ return new GameObject(name) { active = false }; }
	
	// The asset Resources/Defaults
	static UnityEngine.Object LoadDefaults(string path, Type type){
		// Any path and type give a fresh Defaults object built here, with new clips, textures and
		// prefabs on each call.
		Defaults d = Prefab(path).AddComponent<Defaults>();
		d.soundButtonPress = Clip("button");
		d.soundActivateWeapon = Clip("activate");
		d.soundSkullScore = Clip("skull");
		d.skullBlack = Tex("skullBlack");
		d.skullWhite = Tex("skullWhite");
		d.helpBack = Tex("helpBack");
		d.gameSkin = new GUISkin();
		GameObject frame = Prefab("Frame");
		frame.layer = 1;
		frame.AddComponent<MeshFilter>();
		frame.AddComponent<Renderer>();
		frame.AddComponent<Rigidbody>();
		d.buildFrame = frame.transform;
		d.attackAreaPref = Prefab("AttackArea").AddComponent<Renderer>().transform;
		return d;
	}
	
	// The mission's scene
	public static void Build(int level){
		// Set before anything calls Resources.Load, which calls this delegate without a null
		// check.
		Resources.loader = LoadDefaults;
		Engine.NewScene();
		Application.loadedLevel = level;
		
		GameObject ground = new GameObject("Ground");
		ground.transform.position = new Vector3(0, -0.5f, 0);
		ground.AddComponent<BoxCollider>().size = new Vector3(30, 1, 30);
		
		GameObject smoke = Prefab("Smoke");
		smoke.AddComponent<DestroyAfter>().afterTime = 1;
		// Builds columns on a 3 by 3 grid at x and z of -2, 0 and 2, each (x + z) % 3 + 1 blocks
		// high: x=1, z=1 gives 3 blocks at y 0.5, 1.5 and 2.5, 18 in all, all important except the
		// two at x=z=2.
		for (int x = 0; x < 3; x++)
			for (int z = 0; z < 3; z++)
				for (int y = 0; y <= (x + z) % 3; y++)
					NewBlock(new Vector3(x * 2 - 2, y + 0.5f, z * 2 - 2), x + z < 4, smoke.transform);
		
		// Yaw pivot, 45 degree pitch and a camera 20 units back: Show reads yaw from the camera's
		// grandparent and pitch from its parent, so this chain must stay.
		Transform pivot = new GameObject("CameraPivot").transform;
		Transform pitch = new GameObject("CameraPitch").transform;
		pitch.parent = pivot;
		pitch.localRotation = Quaternion.Euler(new Vector3(45, 0, 0));
		pitch.gameObject.AddComponent<Animation>();
		// Created inactive so its scripts' Awake waits until every field below is set; it runs at
		// the next frame's wake after active turns true.
		GameObject cam = new GameObject("Camera") { active = false };
		cam.transform.parent = pitch;
		cam.transform.localPosition = new Vector3(0, 0, -20);
		cam.AddComponent<Camera>();
		CameraController c = cam.AddComponent<CameraController>();
		c.wepons = new Weapon[] { NewWeapon("Laser", 20, 1, 0.4f, 50), NewWeapon("Rocket", 30, 2, 1.2f, 60), NewWeapon("Bomb", 50, 3, 2.5f, 100) };
		c.brifing = new string[] { "Greetings, my General.", "Destroy this city." };
		c.brifingBack = Tex("brifingBack");
		c.bossFoto = Tex("bossFoto");
		c.soundBrifing = Clip("brifingMusic");
		c.soundAlienText = Clip("alien");
		c.soundLevelMusic = Clip("levelMusic");
		c.cursorNormal = Tex("cursor");
		c.cursorLocked = Tex("cursorLocked");
		c.victoryConditions = new VictoryCondition { easy = 4, normal = 8, hard = 12 };
		c.moveRadius = new Vector2(10, 10);
		// Raycast tests the bit at each box's layer, so 1 admits only layer-0 boxes: the ground
		// and every block.
		c.clickMask = 1;
		c.frameLifeChance = 0.5f;
		cam.active = true;
		
		GameObject flag = new GameObject("Flag");
		flag.AddComponent<Animation>();
		flag.AddComponent<AnimateRandom>().clip = new AnimationClip { name = "Wave" };
		MoverFromTo ship = new GameObject("Mothership").AddComponent<MoverFromTo>();
		ship.fromPos = new Vector3(0, 30, -30);
		ship.toPos = new Vector3(0, 15, 0);
		ship.time = 5;
		// Runs Awake and Start before the first command.
		Engine.Frame();
	}
	
	static void NewBlock(Vector3 position, bool important, Transform effect){
		GameObject g = new GameObject("House");
		g.transform.position = position;
		g.AddComponent<BoxCollider>();
		g.AddComponent<Renderer>().material = new Material { name = "Brick" };
		Block b = g.AddComponent<Block>();
		b.isImportant = important;
		b.durability = 40;
		b.frames = new Mesh[] { new Mesh(), new Mesh(), new Mesh() };
		b.destroyEffect = effect;
		b.soundDestroy = Clip("crash");
	}
	
	static Weapon NewWeapon(string name, int cost, float playTime, float radius, float power){
		Weapon w = Prefab(name).AddComponent<Weapon>();
		w.cost = cost;
		w.playTime = playTime;
		w.radius = radius;
		w.power = power;
		return w;
	}
	
	// Screen points count from the top left, as the GUI's do.
	public static void Command(string line){
		// Words are split on spaces; missing numbers read as 0, and an empty line falls to the
		// unknown message.
		string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		float F(int i) => i < a.Length ? float.Parse(a[i], CultureInfo.InvariantCulture) : 0;
		switch (a.Length > 0 ? a[0] : "") {
			case "mouse":
			case "click":
				// Y is flipped to Unity's bottom-left origin: click 512 100 gives mousePosition
				// (512, 668).
				Input.mousePosition = new Vector3(F(1), Screen.height - F(2), 0);
				if (a[0] == "click") Press(0); else Engine.Frame();
				break;
			case "key":
				// Needs a KeyCode member name as the second word; otherwise Enum.Parse or the
				// index throws.
				Press(Enum.Parse<KeyCode>(a[1]));
				break;
			case "drag":
				// Rotate is pressed for one frame at the old point, then the mouse moves by dx and
				// -dy and a second frame runs with it still held.
				Input.held.Add("Rotate");
				Input.down.Add("Rotate");
				Engine.Frame();
				Input.mousePosition += new Vector3(F(1), -F(2), 0);
				Engine.Frame();
				Input.held.Remove("Rotate");
				break;
			case "move":
				Input.axes["Horizontal"] = F(1);
				Input.axes["Vertical"] = F(2);
				Input.axes["Accelerate"] = F(4);
				Input.held.Add("Horizontal");
				Wait(F(3));
				Input.held.Remove("Horizontal");
				Input.axes.Clear();
				break;
			case "zoom":
				Input.axes["Zoom"] = F(1);
				Engine.Frame();
				Input.axes.Clear();
				break;
			case "wait":
				Wait(F(1));
				break;
			case "screen":
				Show();
				break;
			default:
				Console.WriteLine("Unknown command: " + line);
				break;
		}
	}
	
	/// <summary>
	/// Down lasts one frame, since Frame clears Input.down at its end; held is dropped afterward.
	/// </summary>
	static void Press(object key){
		Input.held.Add(key);
		Input.down.Add(key);
		Engine.Frame();
		Input.held.Remove(key);
	}
	
	/// <summary>
	/// Runs whole frames until the time is covered: 1 second at 1/32 is 32 frames, and 0 or less
	/// runs none.
	/// </summary>
	static void Wait(float seconds){
		for (float t = 0; t < seconds; t += Time.deltaTime) Engine.Frame();
	}
	
	static void Show(){
		foreach (string s in GUI.drawn) Console.WriteLine(s);
		CameraController c = CameraController.instance;
		Transform t = c.transform;
		Console.WriteLine($"funds {c.currency}&, destroyed {CameraController.destroyedBlocks}; camera at {t.position}, yaw {t.parent.parent.localRotation.eulerAngles.y:0.#}, pitch {t.parent.localRotation.eulerAngles.x:0.#}, zoom {t.localPosition.z:0.#}");
		foreach (GameObject g in GameObject.all) if (g.name == "AttackArea" && g.active) Console.WriteLine($"marker at {g.transform.position}, size {g.transform.localScale.x}");
		// Each clip name once, for plays since the last screen command, which then clears the
		// list.
		Console.WriteLine("sounds: " + string.Join(", ", new HashSet<string>(AudioSource.heard)));
		AudioSource.heard.Clear();
		if (Application.asked != null) Console.WriteLine("level asked: " + Application.asked);
		if (Application.url != null) Console.WriteLine("page opened: " + Application.url);
	}
}
