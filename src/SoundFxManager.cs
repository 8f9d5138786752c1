/*
 * Shares three audio sources with other scripts through its static instance.
 */
using UnityEngine;

public class SoundFxManager : MonoBehaviour {

	public static SoundFxManager instance;

	public AudioSource gameMusic, coinCollectSound, jumpSound;

	void Awake(){
		instance = this;
	}
}
