/*
 * Drives the in-run HUD. The distance score comes from the player's z position and raises the game
 * rate at set thresholds. Coins update their own counter and flash a message when they pass the
 * stored coin record. The class also toggles pause, restarts or loads the menu, and shows the
 * game-over popup, which saves a new coin record and requests an interstitial.
 */
using UnityEngine;
using System.Collections;
using GssAdSdk;

public class GamePlayGUI : MonoBehaviour {

	public static GamePlayGUI instance;


	internal int score;
	public int coinsCollected;

	public GameObject gameOverScreenPrefab, pausePrefab,pauseButton;
	public GameObject ScorePanel,CoinsPanel,PausePanel,PauseScore,SantaAnim,Player,background;

	public TextMesh scoreText,coinText;
	public GameObject tapToStart;

	public GameObject highscoreText;
	public int highscore;
	/// <summary>
	/// The rate saved at pause is restored on resume, so a 1.3 rate stays 1.3 afterwards.
	/// </summary>
	float timeScaleBeforePause = 1;

	void Awake(){
		instance = this;
	}

	void Start(){
		TenlogixAds.logScreen ("Game Play");
		highscore = PlayerPrefs.GetInt("Highscore", 0);
		Time.timeScale = 1;
		scoreText.text = "0";
		coinText.text = "0";
	}

	internal void OnCoinCollected(){
		coinsCollected ++;
		coinText.text = coinsCollected.ToString ();
		// Fires only on the coin that beats a nonzero record, so with a record of 20 the text
		// shows once, at coin 21.
		if (coinsCollected == highscore + 1 && highscore != 0) {
			StartCoroutine(ShowHighscoreText());
		}
	}

	IEnumerator ShowHighscoreText(){
		highscoreText.SetActive (true);
		yield return new WaitForSeconds (3);
		highscoreText.SetActive (false);
	} 

	void Update () {
		int lastScore = score;
		// The cast truncates, so z 3.9 gives 3 - 2 = 1, and for z below 2 the next line keeps the
		// score at 0.
		score = (int)PlayerScript.instance.transform.position.z - 2;
		score = Mathf.Max (0, score);
		scoreText.text = score.ToString ();

		// The rate changes only on the frame where the score reaches 1000, 2500 or 5000, even when
		// a fast frame steps past the exact value.
		if (lastScore < 1000 && score >= 1000) {
			Time.timeScale = 1.1f;
			Debug.Log (Time.timeScale);
		} else if (lastScore < 2500 && score >= 2500) {
			Time.timeScale = 1.3f;
			Debug.Log (Time.timeScale);
		} else if (lastScore < 5000 && score >= 5000) {
			Time.timeScale = 1.5f;
			Debug.Log (Time.timeScale);
		}

	}

	internal void OnGameStart(){
		scoreText.gameObject.SetActive (true);
		tapToStart.gameObject.SetActive (false);
	}

	public void MainMenuButtonClicked(){
		Application.LoadLevel ("Main Menu");
	}

	public void RestartButtonClicked(){
		print ("Restart");
		GameObject.Find("Button Tap Sound").GetComponent<AudioSource>().Play();
		Application.LoadLevel (Application.loadedLevel);
	}

	internal void ShowGameOverPopup(){
		// The stored record here counts coins, and it is written only when this run's coins exceed
		// it.
		if(coinsCollected > highscore){
			highscore = coinsCollected;
			PlayerPrefs.SetInt("Highscore", highscore);
		}
		TenlogixAds.getInterestitial ("GamePlay");
		pauseButton.SetActive(false);
		background.SetActive(true);
		PausePanel.SetActive(false);
		gameOverScreenPrefab.SetActive (true);
	}

	public void PauseGame(){
		GameObject.Find ("Button Tap Sound").GetComponent<AudioSource> ().Play ();
		// Toggles: 0 resumes at the rate it paused, and any other rate shows an interstitial and pauses.
		if(Time.timeScale == 0){
			PausePanel.SetActive(false);
			Time.timeScale = timeScaleBeforePause;
		}else{
			TenlogixAds.getInterestitial("MainMenu");
			Debug.Log("ShowAdMob");
			PausePanel.SetActive(true);
			timeScaleBeforePause = Time.timeScale;
			Time.timeScale = 0;
		}
	}
}
