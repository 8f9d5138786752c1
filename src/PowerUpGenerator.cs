/*
 * Keeps one power-up in play at a time. While the game is Playing and none is out, it copies a
 * random prefab into a random lane distanceAhead beyond the player. It destroys that copy once it
 * is more than 5 units behind the player.
 */
using UnityEngine;

public class PowerUpGenerator : MonoBehaviour {

	public static PowerUpGenerator instance;

	public GameObject[] powerUps;
	public float distanceAhead = 1000f;

	// Cleared when a power ends or is left behind, so that the next one is laid.
	internal bool isPowerOnScreen;
	GameObject power;

	void Awake(){
		instance = this;
	}

	void Update () {
		if (power && power.transform.position.z < PlayerScript.instance.transform.position.z - 5) {
			Destroy (power);
			isPowerOnScreen = false;
		}
		if (Game.gameState != Game.GameState.Playing || isPowerOnScreen)
			return;
		power = (GameObject)Instantiate (powerUps [Random.Range (0, powerUps.Length)]);
		power.transform.position = new Vector3 (GameManager.instance.lanePositions [Random.Range (0, GameManager.instance.lanePositions.Length)], 0, PlayerScript.instance.transform.position.z + distanceAhead);
		isPowerOnScreen = true;
	}
}
