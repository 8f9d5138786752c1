/*
 * Holds the run's tuning values behind a static instance and moves the shared game state from
 * Start to Playing and then to GameOver.
 */
using UnityEngine;
using GssAdSdk;

public class GameManager : MonoBehaviour {
	
	public static GameManager instance;

	public Vector4 platformCurveAmount;

	public float[] lanePositions;
	public int powerDuration = 7;

	public float jumpHeight = 40f;
	public float gravity = 120f;
	public float jetPackHeight = 30f;

	public int numberOfUpperCoins;
	public GameObject player;

	public float playerStartSpeed = 50f;
	public float speedBoostDueToJetPack = 2f;
	public float playerLeftRightSpeed = 30f;

	public float gapBetweenCoins = 6f;

	void Awake(){
		instance = this;
	}


	void Start () {
		Game.gameState = Game.GameState.Start;
	}

	internal void StartGame(){
		// Repeated calls while playing are ignored, so the GUI start hook runs once per run.
		if (Game.gameState == Game.GameState.Playing)
			return;
		Game.gameState = Game.GameState.Playing;
		GamePlayGUI.instance.OnGameStart ();
	}

	internal void GameIsOver(){
		// Game over runs only once; the state and best score are saved first, and the popup
		// follows one second later.
		if (Game.gameState == Game.GameState.GameOver)
			return;
		GameObject.Find("Main Camera").GetComponent<AudioSource>().mute = true;
		player.GetComponent<AudioSource>().Play();
		GameObject.Find("Game Over Sound").GetComponent<AudioSource>().Play();
		GameObject.Find("Dog").GetComponent<Animator>().SetBool("Dead",true);
		SoundFxManager.instance.gameMusic.Stop ();
		Game.gameState = Game.GameState.GameOver;
		// The larger value is kept, so a score of 1200 against a stored 900 gives 1200.
		Game.bestScore = Mathf.Max(GamePlayGUI.instance.score, Game.bestScore);
		Game.SaveGameSettings ();
		GamePlayGUI.instance.Invoke("ShowGameOverPopup",1f);
	}

}
