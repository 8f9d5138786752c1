using UnityEngine;
using System.Collections;

public class UpperCoinsScript : MonoBehaviour {

	public static UpperCoinsScript instance;

	public GameObject coinPrefab;

	void Awake(){
		instance = this;
	}

	// Started by EnableJetPack: once the player flies at jetPackHeight, a line of coins is laid
	// ahead of it in its lane at that height.
	internal IEnumerator CreateJetpackCoins(){
		while (PlayerScript.instance.transform.position.y < GameManager.instance.jetPackHeight)
			yield return null;
		float z = PlayerScript.instance.transform.position.z;
		for (int i = 1; i <= GameManager.instance.numberOfUpperCoins; i++) {
			GameObject coin = (GameObject)Instantiate (coinPrefab);
			coin.transform.position = new Vector3 (GameManager.instance.lanePositions [PlayerScript.instance.currentLane], GameManager.instance.jetPackHeight, z + i * GameManager.instance.gapBetweenCoins);
		}
	}
}
