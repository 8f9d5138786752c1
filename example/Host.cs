// The engine's host part for this game: registers the scenes, builds "Game Play" wired as the
// Inspector would, runs frames for typed commands and shows the screen as one status line.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Holds the state kept between commands; Start must run first, since Do and Status read the scene
/// that its first frame builds.
/// </summary>
public static class Host {
	/// <summary>
	/// Inactive templates keyed by tag, filled by Prefab while Game Play is built; put copies from
	/// here, and a tag not in the table makes the indexer throw KeyNotFoundException.
	/// </summary>
	static Dictionary<string, GameObject> prefabs;
	static GameObject walker;
	/// <summary>
	/// Counts only frames run through Frames, so Start's first frame is left out and timeScale has
	/// no effect on it; Status divides it by 60 for t.
	/// </summary>
	static int frames;

	public static void Start() {
		// Set so that commands parse and Status formats numbers with a dot, whatever the machine's
		// locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		// Cleared first so that calling Start again, as each test does, keeps Main Menu at index 0
		// and Game Play at 1; Main Menu builds nothing.
		Application.scenes.Clear();
		Application.scenes.Add(("Main Menu", () => { }));
		Application.scenes.Add(("Game Play", BuildGamePlay));
		// LoadLevel only records the index; the Frame below loads it and runs BuildGamePlay before
		// any Start or Update.
		Application.LoadLevel("Game Play");
		Engine.Frame();
	}

	static GameObject Make(string name, Vector3 position, string tag = "Untagged", GameObject parent = null) {
		GameObject o = new GameObject(name) { tag = tag };
		o.transform.position = position;
		// The parent setter keeps the world position, so setting the position first keeps this
		// position, and the child follows the parent at that offset from then on.
		if (parent != null) o.transform.parent = parent.transform;
		return o;
	}

	/// <summary>
	/// A text object, shown or hidden as asked, whose text starts as 0.
	/// </summary>
	static TextMesh Text(string name, bool active) {
		GameObject o = new GameObject(name);
		o.SetActive(active);
		TextMesh t = o.AddComponent<TextMesh>();
		t.text = "0";
		return t;
	}

	static GameObject Prefab(string tag, Vector3 size) {
		GameObject o = Make(tag, Vector3.zero, tag);
		o.AddComponent<Collider>().size = size;
		// Inactive, so Frame runs none of its scripts and Triggers skips its box; copies made by
		// put start active because Copy builds a new GameObject.
		o.SetActive(false);
		// Stored under its tag, which is also its name; a later Prefab with the same tag replaces
		// it.
		return prefabs[tag] = o;
	}

	static void BuildGamePlay() {
		prefabs = new Dictionary<string, GameObject>();
		GameObject coin = Prefab("Coin", new Vector3(1, 1, 1));
		coin.AddComponent<Renderer>();
		// coinRenderer names the coin's own object, and Copy remaps such fields, so every copied
		// coin points at itself.
		coin.AddComponent<CoinScript>().coinRenderer = coin;
		Prefab("SmallBarigade", new Vector3(2, 2, 1));
		Prefab("LargeBarigade", new Vector3(2, 4, 1));
		// Box sizes are x, y, z; the train is 20 long along the run.
		Prefab("Train", new Vector3(2, 6, 20));
		Prefab("Side Collider", new Vector3(1, 4, 10));

		GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
		// put's LANE is an index into this array: 0, 1, 2 become x = -3, 0, 3.
		manager.lanePositions = new float[] { -3, 0, 3 };
		// The jetpack test expects exactly this many coins.
		manager.numberOfUpperCoins = 10;

		GameObject player = Make("Player", new Vector3(0, 0, 0), "Player");
		manager.player = player;
		PlayerScript ps = player.AddComponent<PlayerScript>();
		ps.controller = player.AddComponent<CharacterController>();
		// CharacterController is a Collider, so this 1 x 2 x 2 box is the player's box in
		// Triggers.
		ps.controller.size = new Vector3(1, 2, 2);
		player.AddComponent<AudioSource>();
		// Children sit at zero offset and move with the player; this model's Animation clip is
		// what Status prints as anim.
		ps.playerFBX = Make("PlayerFBX", Vector3.zero, "Untagged", player);
		ps.playerFBX.AddComponent<Animation>().Play("Run");
		ps.playerFBX.AddComponent<PlayerAnimationController>();
		ps.magnetObject = Make("Magnet", Vector3.zero, "Untagged", player);
		ps.jetPackObject = Make("JetPack", Vector3.zero, "Untagged", player);
		// A 10 x 4 x 20 box riding on the player, tagged CoinCollector, reaching far beyond the
		// player's own box.
		Make("CoinCollector", Vector3.zero, "CoinCollector", player).AddComponent<Collider>().size = new Vector3(10, 4, 20);
		// Not a child, so the dog stays at x = 2 while the player moves.
		ps.dog = Make("Dog", new Vector3(2, 0, 0));
		ps.dog.AddComponent<Animator>();
		// The names matter: the tests look up Main Camera, Dog and SwipeControl with
		// GameObject.Find.
		new GameObject("Main Camera").AddComponent<AudioSource>();
		new GameObject("Game Over Sound").AddComponent<AudioSource>();
		new GameObject("Button Tap Sound").AddComponent<AudioSource>();

		GameObject pfx = new GameObject("Coin Particles");
		player.AddComponent<PlayerCollisionDetector>().coinPfx = pfx.AddComponent<ParticleEmitter>();

		GamePlayGUI gui = new GameObject("GamePlayGUI").AddComponent<GamePlayGUI>();
		gui.scoreText = Text("Score", false);
		gui.coinText = Text("Coins", true);
		gui.tapToStart = new GameObject("Tap To Start");
		gui.highscoreText = new GameObject("Highscore Text");
		gui.pauseButton = new GameObject("Pause Button");
		gui.background = new GameObject("Background");
		gui.PausePanel = new GameObject("Pause Panel");
		gui.gameOverScreenPrefab = new GameObject("Game Over Screen");
		// These four start hidden; Tap To Start and Pause Button start shown.
		foreach (GameObject o in new[] { gui.highscoreText, gui.background, gui.PausePanel, gui.gameOverScreenPrefab }) o.SetActive(false);

		GameObject swipe = new GameObject("SwipeControl");
		swipe.AddComponent<AudioSource>();
		SwipeControl sc = swipe.AddComponent<SwipeControl>();
		// The first test checks that the SwipeControl's AudioSource plays this clip once the run
		// starts.
		sc.goSound = new AudioClip();
		new GameObject("PlayerPowerManager").AddComponent<PlayerPowerManager>().sc = sc;

		GameObject fx = new GameObject("SoundFxManager");
		SoundFxManager sounds = fx.AddComponent<SoundFxManager>();
		sounds.gameMusic = fx.AddComponent<AudioSource>();
		// Playing from the start, so the game-over test can see it stop.
		sounds.gameMusic.Play();
		sounds.coinCollectSound = fx.AddComponent<AudioSource>();
		sounds.jumpSound = fx.AddComponent<AudioSource>();

		new GameObject("UpperCoinsScript").AddComponent<UpperCoinsScript>().coinPrefab = coin;
		new GameObject("PowerUpGenerator").AddComponent<PowerUpGenerator>().powerUps = new[] {
			Prefab("MagnetPower", new Vector3(1, 1, 1)), Prefab("JatPackPower", new Vector3(1, 1, 1)), Prefab("BadBone", new Vector3(1, 1, 1)) };

		// Starts at z = 40, halfway between the waypoints at z = 30 and 50; Status prints its x
		// and z.
		walker = Make("Walker", new Vector3(-12, 0, 40));
		walker.AddComponent<Collider>();
		WaypointWalk walk = walker.AddComponent<WaypointWalk>();
		walk.waypoints = new Transform[2];
		for (int i = 0; i < 2; i++) {
			walk.waypoints[i] = Make("Waypoint", new Vector3(-12, 0, 30 + 20 * i), "Waypoint").transform;
			// Each waypoint gets a box so that Triggers can report the walker touching it.
			walk.waypoints[i].gameObject.AddComponent<Collider>();
		}
	}

	static void Frames(int count) {
		for (int i = 0; i < count; i++, frames++) Engine.Frame();
	}

	// Runs one command (see the README) and returns the status line.
	public static string Do(string command) {
		// Words are split on single spaces, so two spaces in a row give an empty word.
		string[] w = command.Split(' ');
		switch (w[0]) {
			case "press":
			case "release":
				Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
				// Only one of down or up is set, and only for one frame, since Frame ends with
				// Input.Clear.
				Input.mouseDown = w[0] == "press";
				Input.mouseUp = !Input.mouseDown;
				Frames(1);
				break;
			case "key":
				// KeyCode names are case-sensitive, as in key D or key UpArrow; an unknown name
				// throws.
				Input.key = System.Enum.Parse<KeyCode>(w[1]);
				Frames(1);
				break;
			case "wait":
				// Seconds become frames at 60 a second, rounded: wait 0.5 runs 30 frames and wait
				// 0.02 runs 1 (from 1.2). These are frames, not game seconds, so at timeScale 1.1
				// a wait 1 advances game time by 1.1 s.
				Frames((int)System.Math.Round(float.Parse(w[1]) * 60));
				break;
			case "put":
				// TAG may hold a space: LANE and Z are the last two words.
				GameObject o = (GameObject)GameObject.Instantiate(prefabs[string.Join(" ", w, 1, w.Length - 3)]);
				// Z is absolute, not relative to the player, and y is always 0; no frame runs
				// here, so the copy first acts during the next command's frames.
				o.transform.position = new Vector3(GameManager.instance.lanePositions[int.Parse(w[w.Length - 2])], 0, float.Parse(w[w.Length - 1]));
				break;
			case "click":
				// The named method goes to every component of the GUI object, and nothing happens
				// if none of them has it.
				GameObject.Find("GamePlayGUI").SendMessage(w[1]);
				Frames(1);
				break;
		}
		// An unknown command runs no frame and only reports.
		return Status();
	}

	static string On(bool on) { return on ? "on" : "off"; }

	public static string Status() {
		// For example, 90 frames give t=1.50; the scene name comes from the loaded index.
		string line = string.Format("t={0:F2} scene={1}", frames / 60f, Application.scenes[Application.loadedLevel].name);
		// None of the Game Play objects exist in Main Menu, so the line stops at the scene.
		if (Application.loadedLevel == 0) return line;
		GamePlayGUI gui = GamePlayGUI.instance;
		PlayerScript ps = PlayerScript.instance;
		PlayerPowerManager power = PlayerPowerManager.instance;
		Vector3 p = ps.transform.position, wp = walker.transform.position;
		// anim is the clip last played on the player's model; positions are printed with one
		// decimal.
		return line + string.Format(" state={0} score={1} coins={2} lane={3} pos={4:F1},{5:F1},{6:F1} anim={7} timeScale={8} magnet={9} jetpack={10} inverted={11} tapToStart={12} highscore={13} pause={14} gameOver={15} walker={16:F1},{17:F1}",
			Game.gameState, gui.scoreText.text, gui.coinText.text, ps.currentLane, p.x, p.y, p.z, ps.playerFBX.animation.playing, Time.timeScale,
			On(power.isMagnetEnabled), On(power.isJetpackEnabled), On(power.sc.invertDirection), On(gui.tapToStart.activeSelf),
			On(gui.highscoreText.activeSelf), On(gui.PausePanel.activeSelf), On(gui.gameOverScreenPrefab.activeSelf), wp.x, wp.z);
	}
}
