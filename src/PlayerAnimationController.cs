using UnityEngine;

// On the player's model; PlayerScript and PlayerPowerManager reach it by Invoke and CancelInvoke.
public class PlayerAnimationController : MonoBehaviour {

	public static PlayerAnimationController instance;

	void Awake(){
		instance = this;
	}

	// Back to running after a roll, a step or a landing; the roll ends here.
	internal void PlayRunAnimation(){
		animation.Play ("Run");
		PlayerScript.instance.isRolling = false;
	}

	internal void OnMagnetDisable(){
		if (animation.IsPlaying ("RunMagnet"))
			animation.Play ("Run");
	}
}
