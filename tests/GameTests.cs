/*
 * xUnit tests that play the game through Host.Do commands and check the parsed status line, or
 * look at engine objects directly. Each test gets a fresh PlayerPrefs file in the temp folder, a
 * reset best score and a freshly built scene from Host.Start, and Dispose deletes the file.
 * Timings rest on 60 frames per second of wait; the tests expect the player to run about 50 units
 * a second at timeScale 1. The last test runs the example program twice as a child process to
 * check that records carry over between runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One class, so that the tests, which share the engine's static state, run one at a time.
public class GameTests : IDisposable {
	/// <summary>
	/// One prefs file, shared by every test and by the child processes in the last test.
	/// </summary>
	static readonly string prefs = Path.Combine(Path.GetTempPath(), "runner-test-prefs.txt");

	public GameTests() {
		File.Delete(prefs);
		PlayerPrefs.file = prefs;
		// Reset by hand because its initializer reads PlayerPrefs only once for the whole test
		// process.
		Game.bestScore = 0;
		Host.Start();
	}

	public void Dispose() { File.Delete(prefs); }

	static Dictionary<string, string> Do(params string[] commands) {
		string line = null;
		foreach (string c in commands) line = Host.Do(c);
		// Parses the last status line into pairs, dropping words without exactly one =: scene=Game
		// Play yields scene = Game, while pos stays one value such as 0.0,0.0,52.3.
		return line.Split(' ').Select(p => p.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
	}

	static Vector3 Pos { get { return PlayerScript.instance.transform.position; } }

	// A put command for TAG in LANE, AHEAD of the player.
	static string Put(string tag, int lane, float ahead) { return "put " + tag + " " + lane + " " + (Pos.z + ahead); }

	/// <summary>
	/// Presses at 200,200 and releases at the offset, each in a separate frame.
	/// </summary>
	static Dictionary<string, string> Swipe(int dx, int dy) { return Do("press 200 200", "release " + (200 + dx) + " " + (200 + dy)); }

	/// <summary>
	/// Only active objects count, which leaves out the inactive templates.
	/// </summary>
	static GameObject[] Powers() { return Engine.objects.Where(o => o.activeSelf && new[] { "MagnetPower", "JatPackPower", "BadBone" }.Contains(o.tag)).ToArray(); }

	static void StartRun() { Do("press 1 1", "release 1 1"); }

	[Fact]
	public void FirstPressStartsTheRun() {
		// 30 frames without a press leave the run unstarted.
		Assert.Equal("Start", Do("wait 0.5")["state"]);
		Dictionary<string, string> s = Do("press 1 1", "release 1 1");
		Assert.Equal("Playing", s["state"]);
		Assert.Equal("off", s["tapToStart"]);
		Assert.True(GamePlayGUI.instance.scoreText.gameObject.activeSelf);
		AudioSource go = GameObject.Find("SwipeControl").GetComponent<AudioSource>();
		Assert.True(go.isPlaying && go.clip == go.GetComponent<SwipeControl>().goSound);
	}

	[Fact]
	public void ScoreIsTheDistanceFlooredAtZeroAndSpeedsUpTime() {
		Assert.Equal("0", Do("wait 0.5")["score"]);
		StartRun();
		float start = Pos.z;
		string score = Do("wait 1")["score"];
		Assert.InRange(Pos.z - start, 49.9f, 50.1f);
		// The score is the whole part of z minus 2, so z = 52.3 gives 50.
		Assert.Equal(((int)Pos.z - 2).ToString(), score);
		foreach ((float z, string scale) in new[] { (1001.5f, "1.1"), (2503f, "1.3"), (5003f, "1.5") }) {
			PlayerScript.instance.transform.position = new Vector3(0, 0, z);
			// wait 0.02 runs one frame, enough for the time scale to follow z: 1.1, 1.3 and 1.5 at
			// z 1001.5, 2503 and 5003.
			Assert.Equal(scale, Do("wait 0.02")["timeScale"]);
		}
	}

	[Fact]
	public void KeysChangeLanesUpToTheEdges() {
		StartRun();
		// From lane 1, two right keys reach lane 2, and the second is held at the edge.
		Assert.Equal("2", Do("key D", "key RightArrow")["lane"]);
		Assert.Equal("3.0", Do("wait 0.5")["pos"].Split(',')[0]);
		// Three left keys from lane 2 end at lane 0, with the last held at the edge.
		Dictionary<string, string> s = Do("key A", "key LeftArrow", "key A", "wait 0.5");
		Assert.Equal("0", s["lane"]);
		Assert.Equal("-3.0", s["pos"].Split(',')[0]);
	}

	[Fact]
	public void SideColliderSendsThePlayerBack() {
		StartRun();
		Do(Put("Side Collider", 2, 5), "key D");
		// Moving into the side box 5 ahead in lane 2 sends the player back to lane 1, x = 0.
		Assert.Equal("1", Do("wait 0.5")["lane"]);
		Assert.Equal(0, Pos.x);
	}

	[Fact]
	public void JumpsOnlyFromTheGround() {
		StartRun();
		Assert.Equal("Jump", Do("key W", "wait 0.3")["anim"]);
		// A second jump key while airborne; the player is expected to be still within the one
		// jump.
		Do("key UpArrow", "wait 0.2");
		Assert.InRange(Pos.y, 0.1f, 7);
		Assert.Equal("Run", Do("wait 0.5")["anim"]);
		Assert.Equal(0, Pos.y);
	}

	[Fact]
	public void RollPassesALargeBarricadeOnlyWhileItLasts() {
		StartRun();
		// Pressing down in mid-air brings the player to the ground within 0.1 s.
		Do("key W", "wait 0.2", "key S", "wait 0.1");
		Assert.Equal(0, Pos.y);
		Do("wait 1");
		Assert.Equal("Roll", Do(Put("LargeBarigade", 1, 10), "key DownArrow")["anim"]);
		Assert.Equal("Playing", Do("wait 0.5")["state"]);
		Assert.Equal("Run", Do("wait 0.3")["anim"]);
		// Once the roll has ended, the same barricade ends the run.
		Assert.Equal("GameOver", Do(Put("LargeBarigade", 1, 10), "wait 0.5")["state"]);
	}

	[Fact]
	public void SwipesAreReadByTheirAngle() {
		StartRun();
		Assert.Equal("Jump", Swipe(0, 100)["anim"]);
		Do("wait 1");
		// A mostly sideways swipe of -100,10 moves left, and 100,-10 moves back.
		Assert.Equal("0", Swipe(-100, 10)["lane"]);
		Assert.Equal("1", Swipe(100, -10)["lane"]);
		Do("wait 0.5");
		Swipe(10, 10);
		// -60,-80 is 100 long and about 127 degrees from right; it is expected to read as down, a
		// roll that keeps the lane.
		Dictionary<string, string> s = Swipe(-60, -80);
		Assert.Equal("1", s["lane"]);
		Assert.Equal("Roll", s["anim"]);
	}

	[Fact]
	public void CoinsCountSpinAndShowTheRecordOnce() {
		StartRun();
		Do(Put("Coin", 0, 500));
		// The copy just made is the last object, since each new GameObject adds itself to the
		// list.
		GameObject coin = Engine.objects.Last();
		Dictionary<string, string> s = Do(Put("Coin", 1, 5), "wait 0.3");
		Assert.Equal("1", s["coins"]);
		Assert.Equal("off", s["highscore"]);
		Assert.True(SoundFxManager.instance.coinCollectSound.isPlaying);
		// A turned coin shows a nonzero x in its forward direction.
		Assert.NotEqual(0, coin.transform.TransformDirection(new Vector3(0, 0, 1)).x);

		// With a stored record of 1, the second coin of the next run is the first to beat it.
		PlayerPrefs.SetInt("Highscore", 1);
		Do("click RestartButtonClicked");
		StartRun();
		Assert.Equal("off", Do(Put("Coin", 1, 5), "wait 0.3")["highscore"]);
		Assert.Equal("on", Do(Put("Coin", 1, 5), "wait 0.3")["highscore"]);
		Assert.Equal("off", Do("wait 3")["highscore"]);
	}

	[Fact]
	public void MagnetPullsCoinsUntilItsTimeIsUpAndASecondRestartsIt() {
		StartRun();
		// The coin is in lane 0 while the player stays in lane 1, so it counts only if pulled in.
		Dictionary<string, string> s = Do(Put("MagnetPower", 1, 5), Put("Coin", 0, 20), "wait 1");
		Assert.Equal("on", s["magnet"]);
		Assert.Equal("RunMagnet", s["anim"]);
		Assert.Equal("1", s["coins"]);
		Do("wait 4");
		// A second magnet about 5 s in; the magnet is still on 6 s later and off 7.5 s later.
		Do(Put("MagnetPower", 1, 5), "wait 4");
		Assert.Equal("on", Do("wait 2")["magnet"]);
		s = Do("wait 1.5");
		Assert.Equal("off", s["magnet"]);
		Assert.Equal("Run", s["anim"]);
	}

	[Fact]
	public void JetpackFliesFastOverObstaclesAndLaysCoins() {
		StartRun();
		Dictionary<string, string> s = Do(Put("JatPackPower", 1, 5), Put("SmallBarigade", 1, 6), "wait 1");
		Assert.Equal("on", s["jetpack"]);
		Assert.Equal("Flying", s["anim"]);
		Assert.Equal(30, Pos.y);
		float z = Pos.z;
		// The train in the player's lane is flown over; the 10 coins are the ones laid at flying
		// height.
		s = Do(Put("Train", 1, 10), "wait 1");
		// About 100 units in 1 s, twice the running pace.
		Assert.InRange(Pos.z - z, 99, 101);
		Assert.Equal("10", s["coins"]);
		Assert.Equal("Playing", s["state"]);
		s = Do("wait 7");
		Assert.Equal("off", s["jetpack"]);
		Assert.Equal("Run", s["anim"]);
		Assert.Equal(0, Pos.y);
	}

	[Fact]
	public void BadBoneSwapsSwipesForAWhileAndLetsPowersComeAgain() {
		StartRun();
		Do(Put("BadBone", 1, 5), "wait 0.5");
		// While the swipes are swapped, a left swipe from lane 1 moves right.
		Assert.Equal("2", Swipe(-100, 0)["lane"]);
		Assert.Equal("off", Do("wait 7")["inverted"]);
		Assert.Equal("1", Swipe(-100, 0)["lane"]);
		// Once the bad bone has ended, a new power is laid over 900 ahead.
		Assert.Contains(Powers(), o => o.transform.position.z > Pos.z + 900);
	}

	[Fact]
	public void PowerUpsComeAheadOneAtATime() {
		Assert.Empty(Powers());
		StartRun();
		GameObject power = Assert.Single(Powers());
		Assert.True(power.transform.position.z > Pos.z + 900);
		// Placing the player 10 past it leaves it more than 5 behind, so the next frame destroys
		// it and lays another.
		PlayerScript.instance.transform.position = new Vector3(0, 0, power.transform.position.z + 10);
		Do("wait 0.1");
		// The bool operator turns false once Frame has marked the object destroyed.
		Assert.False(power);
		Assert.True(Assert.Single(Powers()).transform.position.z > Pos.z + 900);
	}

	[Fact]
	public void ObstaclesEndTheRunOnce() {
		StartRun();
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		// Two obstacles hit together must end the run once, which the single interstitial line in
		// the captured console shows.
		Dictionary<string, string> s = Do(Put("SmallBarigade", 1, 5), Put("LargeBarigade", 1, 5), "wait 0.5");
		Assert.Equal("GameOver", s["state"]);
		Assert.Equal("off", s["gameOver"]);
		Assert.True(GameObject.Find("Main Camera").GetComponent<AudioSource>().mute);
		Assert.False(SoundFxManager.instance.gameMusic.isPlaying);
		Assert.True(GameObject.Find("Dog").GetComponent<Animator>().GetBool("Dead"));
		Assert.Equal(int.Parse(s["score"]), PlayerPrefs.GetInt("BestScore", 0));
		s = Do("wait 1");
		Console.SetOut(console);
		Assert.Equal("on", s["gameOver"]);
		Assert.Single(output.ToString().Split('\n'), l => l.Contains("interstitial"));
		Do("click RestartButtonClicked");
		StartRun();
		// After a restart, obstacles still end the run.
		Assert.Equal("GameOver", Do(Put("Train", 1, 15), "wait 0.5")["state"]);
	}

	[Fact]
	public void PauseTogglesTime() {
		StartRun();
		Dictionary<string, string> s = Do("click PauseGame");
		Assert.Equal("on", s["pause"]);
		Assert.Equal("0", s["timeScale"]);
		float z = Pos.z;
		Do("wait 1");
		// At timeScale 0, frames still run but the player doesn't move.
		Assert.Equal(z, Pos.z);
		Assert.Equal("off", Do("click PauseGame")["pause"]);
		Assert.True(Do("wait 1")["timeScale"] == "1" && Pos.z > z + 45);
		PlayerScript.instance.transform.position = new Vector3(0, 0, 1001.5f);
		Assert.Equal("on", Do("wait 0.02", "click PauseGame")["pause"]);
		// Unpausing at z 1001.5 restores 1.1, not 1.
		Assert.Equal("1.1", Do("click PauseGame")["timeScale"]);
	}

	[Fact]
	public void RestartAndMainMenu() {
		StartRun();
		Do(Put("Coin", 1, 5), "wait 1");
		Dictionary<string, string> s = Do("click RestartButtonClicked");
		Assert.Equal("Start", s["state"]);
		Assert.Equal("0", s["coins"]);
		Assert.Equal("on", s["tapToStart"]);
		Assert.Equal(0, Pos.z);
		// Host.Do is called directly because Do's parsing would cut the scene name at its space.
		Assert.Equal("Main Menu", Host.Do("click MainMenuButtonClicked").Split("scene=")[1]);
	}

	[Fact]
	public void WalkerTurnsAtEachWaypoint() {
		// Expected below 40 after 1 s, above after 5 s and below again after 8 s, so the walker
		// has turned at both waypoints.
		Assert.True(float.Parse(Do("wait 1")["walker"].Split(',')[1]) < 40);
		Assert.True(float.Parse(Do("wait 4")["walker"].Split(',')[1]) > 40);
		Assert.True(float.Parse(Do("wait 3")["walker"].Split(',')[1]) < 40);
	}

	[Fact]
	public void RecordsAreReadBackOnTheNextRun() {
		string Run(string commands) {
			// Runs the built example program on the same prefs file; each ; in the commands
			// becomes a new line.
			Process p = Process.Start(new ProcessStartInfo("dotnet", "example.dll " + prefs) {
				WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true });
			p.StandardInput.Write(commands.Replace(";", "\n"));
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
		// First run: two coins, then a barricade at z 105 ends it with a score near 100.
		Run("press 1 1;put Coin 1 10;put Coin 1 12;wait 2;put SmallBarigade 1 105;wait 2");
		int best = PlayerPrefs.GetInt("BestScore", 0);
		Assert.InRange(best, 90, 110);
		Assert.Equal(2, PlayerPrefs.GetInt("Highscore", 0));
		// Second run: three coins beat the stored 2 and show the record, and the earlier barricade
		// leaves a lower score that doesn't replace the best.
		Assert.Contains("highscore=on", Run("press 1 1;put Coin 1 10;put Coin 1 12;put Coin 1 14;wait 0.35;put SmallBarigade 1 30;wait 2"));
		Assert.Equal(best, PlayerPrefs.GetInt("BestScore", 0));
		Assert.Equal(3, PlayerPrefs.GetInt("Highscore", 0));
	}
}
