// The console host, playing the Unity engine's part on the stand-in in stubs/: it builds the game's
// scenes in code from the scripts in src/, sets their inspector values, runs the frames and reads
// the player's keys as typed commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Show reads every value through GameObject.Find by name, so renaming an object built here also
/// means changing Show and the tests that look it up.
/// </summary>
public static class Host {
	const float frame = 1 / 60f;
	static bool ended;

	static void Main (string[] args) {
		// Fixes number formats, so Show prints "1.50" and "wait 1.5" parses on any machine,
		// whatever its locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// An optional first argument seeds Random so that a run can be repeated; a first argument
		// that is not a number makes int.Parse throw before anything is built.
		if (args.Length > 0) {
			UnityEngine.Random.InitState(int.Parse(args[0]));
		}
		// The build hook must be set before Load, because Load calls it; the first frame then runs
		// the menu scripts' Start before anything is shown.
		Engine.build = Build;
		Engine.Load("Menu");
		Engine.Frame(frame);
		Show();
		string line;
		// The loop stops at end of input (ReadLine gives null) or once the EndGame scene has been
		// built.
		while (!ended && (line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string scene = Engine.scene;
			// A third word is refused; ElementAtOrDefault gives null for a missing word, so
			// "click" alone passes argument null, and an empty line passes null as the command and
			// gets the help text.
			if (words.Length < 3 && Play(words.ElementAtOrDefault(0), words.ElementAtOrDefault(1))) {
				// Load runs at the end of the frame that asked for it, so a new scene's scripts
				// have not started yet; one more frame runs their Start and Update before the line
				// is shown. EndGame builds nothing, so it gets no extra frame.
				if (Engine.scene != scene && !ended) {
					Engine.Frame(frame);
				}
				Show();
			} else {
				Console.WriteLine("commands: click | press 1-4 | left | right | wait SECONDS");
			}
		}
	}

	static bool Play (string command, string argument) {
		KeyCode key;
		float seconds;
		if (command == "click" && argument == null) {
			// Only the menu and tutorial scenes build a PlayButton; elsewhere "click" just runs
			// one frame.
			GameObject button = GameObject.Find("PlayButton");
			if (button != null) {
				button.GetComponent<Button>().onClick.Invoke();
			}
			Engine.Frame(frame);
		} else if (command == "press" && Enum.TryParse("Alpha" + argument, out key)) {
			Engine.Frame(frame, key);
		} else if ((command == "left" || command == "right") && argument == null) {
			// The axis value lasts for this one frame only, because Frame resets it afterwards.
			Engine.Frame(frame, KeyCode.None, command == "left" ? -1 : 1);
		} else if (command == "wait" && float.TryParse(argument, out seconds)) {
			// The loop runs while i < seconds * 60, so the frame count rounds up: "wait 1.5" runs
			// 90 frames, and "wait 0.01" runs 1. It stops early once the game has ended.
			for (int i = 0; i < seconds * 60 && !ended; i++) {
				Engine.Frame(frame);
			}
		} else {
			return false;
		}
		return true;
	}

	static void Show () {
		string line = string.Format("{0:0.00}s {1}", Time.time, Engine.scene);
		GameObject car = GameObject.Find("Car");
		if (car != null) {
			// The camera is the car's only child in World, so it is the first item of the car's
			// transform.
			Transform cam = car.transform.Cast<Transform>().First();
			line += string.Format(" | car {0} heading {1:0} | camera {2:0} | gesture {3} | crowd {4} |",
				car.transform.position, car.transform.rotation.eulerAngles.y, cam.rotation.eulerAngles.y,
				cam.GetComponent<Animator>().state, Crowd());
			foreach (string bar in new[] { "Blue", "Yellow", "Red" }) {
				line += " " + bar + " " + GameObject.Find(bar + "Percent").GetComponent<Text>().text;
			}
		}
		GameObject canvas = GameObject.Find("Canvas");
		GameObject slider = GameObject.Find("Slider");
		if (canvas != null) {
			line += " | canvas: " + string.Join(", ", Pictures());
		}
		if (slider != null) {
			line += string.Format(" | slider {0:0.00}", slider.GetComponent<Slider>().value);
		}
		// Frame clears GUI.labels before OnGUI, so this shows the last label drawn in the latest
		// frame.
		Console.WriteLine(line + (GUI.labels.Count > 0 ? " | " + GUI.labels.Last() : ""));
	}

	public static int Crowd () {
		// Only objects in the scene list are counted; the colour templates were taken out by
		// Engine.Prefab, so they never count.
		return new[] { "Red", "Blue", "Yellow" }.Sum(t => GameObject.FindGameObjectsWithTag(t).Length);
	}

	public static string[] Pictures () {
		// Gives the names of the Canvas's direct children in the order they were added; without a
		// Canvas, Find returns null and this throws.
		return GameObject.Find("Canvas").transform.Cast<Transform>().Select(t => t.gameObject.name).ToArray();
	}

	/// <summary>
	/// "EndGame" builds nothing and ends the host loop, "Menu" and "Tutorial" build their canvases,
	/// and any other name builds the world.
	/// </summary>
	public static void Build (string scene) {
		if (scene == "EndGame") {
			Console.WriteLine("EndGame loaded: the game is over.");
			ended = true;
			return;
		}
		GameObject canvas = Make("Canvas");
		canvas.AddComponent<Canvas>();
		if (scene == "Menu") {
			canvas.AddComponent<ButtonUICllick>().PlayButton = Make("PlayButton", canvas).AddComponent<Button>();
		} else if (scene == "Tutorial") {
			canvas.AddComponent<StartGame>().PlayButton = Make("PlayButton", canvas).AddComponent<Button>();
			GameObject slider = Make("Slider", canvas);
			slider.AddComponent<Slider>();
			slider.AddComponent<DemoBackAndForth>();
		} else {
			World(canvas);
		}
	}

	static void World (GameObject canvas) {
		GameObject car = Make("Car");
		car.transform.position = new Vector3(0, 2, 429.6f);
		CarMove move = car.AddComponent<CarMove>();
		move.i_velocity = 40;
		move.i_waitTime = 1;
		move.i_turnStep = 0.1f;

		// Placed as the car's child, the camera moves with the car; the cone is its child at 8
		// units forward, so turning the camera swings the cone's trigger box.
		GameObject cam = Make("Camera", car, new Vector3(0, 1, 0));
		cam.AddComponent<TurnCamera>().i_turnStep = 0.1f;
		cam.AddComponent<AnimController>().i_cooldown = 0.5f;
		cam.AddComponent<Animator>();
		GameObject cone = Make("Cone", cam, new Vector3(0, 0, 8));
		Collider inCone = cone.AddComponent<Collider>();
		inCone.size = new Vector3(10, 6, 30);
		inCone.isTrigger = true;
		cone.AddComponent<AudioSource>();
		ConeOfInfluence influence = cone.AddComponent<ConeOfInfluence>();
		influence.input_mats = new[] { new Material { name = "Pleased" }, new Material { name = "Displeased" } };
		influence.input_cheers = new[] { new AudioClip { name = "Cheer" }, new AudioClip { name = "Hooray" }, new AudioClip { name = "Whistle" } };
		influence.input_addScore = 5;
		influence.input_subScore = 3;

		// All four spawners share these three templates.
		GameObject[] crowd = { Member("Red"), Member("Blue"), Member("Yellow") };
		foreach (int side in new[] { -1, 1 }) {
			for (int i = 0; i < 2; i++) {
				// Spawners stand at x = -8 (left) and x = 8 (right), with z = 540 and 720. Each
				// box is 180 long, so the pair on each side covers z 450 to 810 without gaps.
				GameObject spawner = Make(side < 0 ? "LeftSpawn" : "RightSpawn", null, new Vector3(8 * side, 0, 540 + 180 * i));
				spawner.tag = spawner.name;
				Collider area = spawner.AddComponent<Collider>();
				area.size = new Vector3(6, 2, 180);
				area.isTrigger = true;
				SpawnCrowd spawn = spawner.AddComponent<SpawnCrowd>();
				spawn.i_spawnObjects = crowd;
				spawn.spawnOffset = 1;
				spawn.i_spawnAmount = 10;
				spawn.enabled = false;
			}
		}
		Make("Spawns").AddComponent<ActivateSpawns>();

		foreach (string bar in new[] { "Blue", "Yellow", "Red" }) {
			Make(bar).AddComponent<Image>();
			Make(bar + "Percent").AddComponent<Text>();
		}
		Make("Ratings").AddComponent<ApprovalRatings>();
		Minigames games = canvas.AddComponent<Minigames>();
		// Every public GameObject field of Minigames gets a template named after the field, so a
		// new field needs no change here; its copies show on the canvas as "Name(Clone)".
		foreach (FieldInfo field in typeof(Minigames).GetFields().Where(f => f.FieldType == typeof(GameObject))) {
			field.SetValue(games, Engine.Prefab(Make(field.Name)));
		}
		Make("FPS").AddComponent<FPSDisplay>();
	}

	static GameObject Member (string colour) {
		GameObject member = Make(colour);
		member.tag = colour;
		// A non-trigger box, so that the cone's trigger can detect the member.
		member.AddComponent<Collider>().size = new Vector3(1, 2, 1);
		GameObject particles = Make("Particles", member);
		particles.AddComponent<ParticleSystem>();
		particles.AddComponent<ParticleSystemRenderer>();
		return Engine.Prefab(member);
	}

	/// <summary>
	/// With no parent the object is a root, and localPosition is then its world position.
	/// </summary>
	static GameObject Make (string name, GameObject parent = null, Vector3 localPosition = default) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent?.transform;
		go.transform.localPosition = localPosition;
		return go;
	}
}
