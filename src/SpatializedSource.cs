/*
 * Fades this AudioSource to silence when no registered listener is within listeningDistance on the
 * 2D plane, and fades it back to its starting volume when one comes near. The check runs once at
 * Start without fading, then once per second from a coroutine. That coroutine is delayed by a
 * number of frames equal to the source's position in the shared list, which spreads the checks of
 * many sources across frames. A source leaves the list on destroy, which ends its loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

[RequireComponent(typeof(AudioSource))]
public class SpatializedSource : MonoBehaviour {

    /// <summary>
    /// A source leaves the list when it is destroyed.
    /// </summary>
    public static List<Transform> sources = new List<Transform>();

    public float listeningDistance = 20;

    /// <summary>
    /// The volume read at Start, which fading in restores.
    /// </summary>
    float normalSound;
    bool isHeard;
    AudioSource source;

    Tween t;

    bool isOn = true;

	// Use this for initialization
	void Start () {

        sources.Add(transform);

        source = GetComponent<AudioSource>();
        if (source)
        {
            normalSound = source.volume;
        }

        CheckIfAudible(true);
        StartCoroutine(AudibleCoroutine());
	}

    void OnDestroy(){
        sources.Remove(transform);
    }

    void CheckIfAudible(bool firstTime){
        if (source != null)
        {
            for (int i = 0; i < SpatializedListener.listeners.Count; i++)
            {
                if (SpatializedListener.listeners[i] == null)
                {
                    continue;
                }
                // isHeard is overwritten for each listener and the loop breaks on the first one in
                // range. With no listeners, it keeps its previous value.
                isHeard = Vector2.Distance(SpatializedListener.listeners[i].position, transform.position) < listeningDistance;
                if (isHeard)
                {
                    break;
                }
            }

            if (isOn && !isHeard)
            {
                // The first check sets the volume at once, so out-of-range sounds start silent
                // instead of fading out at load.
                if (firstTime)
                {
                    source.volume = 0;
                }
                else
                {
                    FadeTo(0);
                }
                    isOn = false;
            }
            if (!isOn && isHeard)
            {
                FadeTo(normalSound);
                isOn = true;
            }
        }
    }

    IEnumerator AudibleCoroutine(){

        if (sources.Contains(transform))
        {
            // For example, the third source in the list waits 2 frames before its first periodic
            // check.
            for (var i = 0; i < sources.IndexOf(transform); i++)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        while (sources.Contains(transform)){
            CheckIfAudible(false);
            yield return new WaitForSeconds(1);
        }
    }

    void FadeTo(float volume){
        // The tween id includes this object's instance id, which ties each fade to its own source.
        source.DOFade(volume, 0.5f).SetId("fade" + gameObject.GetInstanceID()).SetEase(Ease.InOutSine);
    }
}
