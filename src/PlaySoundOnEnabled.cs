/*
 * Plays the attached AudioSource on start and on each re-enable, and stops it on disable; OnEnable
 * finds no source before Start caches it.
 */
using UnityEngine;

public class PlaySoundOnEnabled : MonoBehaviour {

	private AudioSource source;
	// Use this for initialization
	void Start () {
		source = GetComponent<AudioSource>();
		if(source){
			source.Play();
		}
	}

	void OnEnable(){
		if(source){
			source.Play();
		}
	}
	void OnDisable(){
		if(source){
			source.Stop();
		}
	}
}
