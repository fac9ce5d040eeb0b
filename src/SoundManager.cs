using UnityEngine;
using DG.Tweening;

public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;

	public AudioSource levelMusic;
	public AudioSource bossMusic;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// Fades the source to silence, stops it and gives it back its volume for a later Play.
	/// </summary>
	public void FadeOut(AudioSource source, float duration)
	{
		if (source == null)
			return;
		float volume = source.volume;
		source.DOKill();
		source.DOFade(0f, duration).OnComplete(() => {
			source.Stop();
			source.volume = volume;
		});
	}
}
