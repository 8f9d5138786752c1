/*
 * Turns three timed powers on and off, each ended by an Invoke after GameManager.powerDuration
 * seconds. The jetpack sets the flying animation, the speed boost and the active flags, and starts
 * the upper coins. The magnet lets coins be pulled toward the player. BadBone shows the magnet
 * object and inverts swipe input. Each disable clears the generator's power-on-screen flag.
 */
using UnityEngine;

public class PlayerPowerManager : MonoBehaviour {

	public static PlayerPowerManager instance;

	public AudioSource dogAudio;
	internal bool isMagnetEnabled;
	internal bool isJetpackEnabled;
	internal bool isJetPackJustTurnedOff;
	public SwipeControl sc;
	void Awake(){
		instance = this;
	}


	void Start () {
	
	}

	void resetRunAnim(){
		PlayerAnimationController.instance.PlayRunAnimation ();
	}

	internal void EnableJetPack(){
		if(dogAudio){
			dogAudio.Play();
		}
		PlayerAnimationController.instance.CancelInvoke ("PlayRunAnimation");
		PlayerScript.instance.hasJumpedFromGround = true;
		PlayerScript.instance.playerFBX.animation.Play ("Flying");
		PlayerScript.instance.speedBoostDueToJetPack = GameManager.instance.speedBoostDueToJetPack;
        PlayerScript.instance.jetPackObject.SetActive(true);
        PlayerScript.instance.isJetPackActive = 1;
		isJetpackEnabled = true;
		// Cancelling first makes a second pickup restart the timer, so a pickup at 5 s with a
		// duration of 7 ends at 12 s instead of 7.
		CancelInvoke ("DisableJetPack");
		Invoke ("DisableJetPack", GameManager.instance.powerDuration);
		StartCoroutine (UpperCoinsScript.instance.CreateJetpackCoins ());
		GameObject.Find("Dog").GetComponent<Animator>().SetBool("Flying",true);
	}

	internal void DisableJetPack(){
		PlayerScript.instance.playerFBX.animation.Play ("Jump");
		PlayerScript.instance.speedBoostDueToJetPack = 1;
		PowerUpGenerator.instance.isPowerOnScreen = false;
		isJetPackJustTurnedOff = true;
		isJetpackEnabled = false;
        PlayerScript.instance.isJetPackActive = 0;
        PlayerScript.instance.jetPackObject.SetActive(false);
        GameObject.Find("Dog").GetComponent<Animator>().SetBool("Flying",false);
	}

	internal void EnableBadBone(){
		// BadBone shows the magnet object but leaves isMagnetEnabled false, so coins are not
		// pulled.
		PlayerScript.instance.magnetObject.SetActive (true);
        sc.invertDirection = true;
		CancelInvoke ("DisableBadBone");
		Invoke ("DisableBadBone", GameManager.instance.powerDuration);
	}

	internal void DisableBadBone(){
		PowerUpGenerator.instance.isPowerOnScreen = false;
        sc.invertDirection = false;
		PlayerScript.instance.magnetObject.SetActive (false);
	}


	internal void EnableMagnet(){
		if(dogAudio){
			dogAudio.Play();
		}
		PlayerScript.instance.playerFBX.animation.Play ("RunMagnet");
		PlayerScript.instance.magnetObject.SetActive (true);
		isMagnetEnabled = true;
		CancelInvoke ("DisableMagnet");
		Invoke ("DisableMagnet", GameManager.instance.powerDuration);
	}

	/// <summary>
	/// This method is private and is reached only through the Invoke by name in EnableMagnet.
	/// </summary>
	void DisableMagnet(){
		PowerUpGenerator.instance.isPowerOnScreen = false;
		PlayerScript.instance.magnetObject.SetActive (false);
		PlayerAnimationController.instance.OnMagnetDisable ();
		isMagnetEnabled = false;
	}
}
