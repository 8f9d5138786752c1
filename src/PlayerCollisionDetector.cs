/*
 * Routes each trigger the player touches by its tag. Side hits put the lane back. Obstacles end
 * the game unless the jetpack protects the player, or a roll does for large barricades. Power
 * pickups enable their power and are destroyed, and coins are counted and hidden.
 */
using UnityEngine;
using GssAdSdk;

public class PlayerCollisionDetector : MonoBehaviour {

	public ParticleEmitter coinPfx;

	void OnTriggerEnter(Collider other)	{
		switch (other.tag){
			case "Side Collider":
				PlayerScript.instance.currentLane = PlayerScript.instance.previousLane;
				break;


			case "SmallBarigade":
				if(!PlayerPowerManager.instance.isJetpackEnabled){
					GameManager.instance.GameIsOver();
					PlayerScript.instance.playerFBX.animation.Play("DeathOne");
				}
				break;

			case "LargeBarigade":
				if(!PlayerPowerManager.instance.isJetpackEnabled && !PlayerScript.instance.isRolling){
					GameManager.instance.GameIsOver();
					PlayerScript.instance.playerFBX.animation.Play("DeathTwo");
				}
				break;

			case "Train":
				if(!PlayerPowerManager.instance.isJetpackEnabled){
					GameManager.instance.GameIsOver();
					PlayerScript.instance.playerFBX.animation.Play("DeathTwo");
				}
				break;

			case "MagnetPower":
				PlayerPowerManager.instance.EnableMagnet();
				Destroy(other.gameObject);
				break;

			case "JatPackPower":
				PlayerPowerManager.instance.EnableJetPack();
				Destroy(other.gameObject);
				break;
			case "BadBone":
				PlayerPowerManager.instance.EnableBadBone();
				Destroy(other.gameObject);
				break;
			case "Coin":
				GamePlayGUI.instance.OnCoinCollected();
				SoundFxManager.instance.coinCollectSound.Play();
				coinPfx.emit = true;
				// Emission is switched on and then off again after 0.005 seconds, giving a short
				// burst for each coin.
				Invoke("StopCoinPfxEmition", 0.005f);
				// Coins are deactivated rather than destroyed, unlike pickups, which runs
				// CoinScript.OnDisable and stops any magnet pull.
				other.gameObject.SetActive(false);
				break;

		}
	}

	void StopCoinPfxEmition(){
		coinPfx.emit = false;
	}
}
