/*
 * Fades the level music out over 3 seconds when an object tagged Player enters the trigger.
 */
using UnityEngine;

public class MusicStop : MonoBehaviour
{
    
	void OnTriggerEnter2D ( Collider2D other  )
    {

        if (other.CompareTag("Player"))
        {
			SoundManager.instance.FadeOut(SoundManager.instance.levelMusic,3f);
        }
        else
        {
            return;
        }
    }
}
