/*
 * Moves lava from its start position toward start plus relativeMove while playing, tracking
 * progress as currentAlpha. Game start enables motion after delay and death pauses it. A
 * checkpoint saves the progress, and respawn restores it and snaps the position back.
 */
using UnityEngine;
using DG.Tweening;

public class MovingLava : MonoBehaviour {

    DOTweenAnimation anim;

	Vector3 StartPos;

	public Vector3 relativeMove;

	public float duration;

	public bool speedBased;

	public float delay;

	float savedAlpha;

	float currentAlpha;

	bool isPlaying;



	// Use this for initialization
	void Start () {
		StartPos = transform.position;
        anim = GetComponent<DOTweenAnimation>();

		Manager.MasterGame.OnCheckPoint += OnCheckPointActivated;
		Manager.MasterGame.OnDie += OnDie;
		Manager.MasterGame.OnRespawn += OnCheckPointRespawn;

		Manager.MasterGame.OnGameStart += OnStartPlaying;


	}

	void OnCheckPointActivated(CheckPoint check)
	{
		savedAlpha = currentAlpha;
	}

	void OnCheckPointRespawn ()
	{
		currentAlpha = savedAlpha;
		transform.position = Vector3.Lerp(StartPos, StartPos + relativeMove, currentAlpha);

	}

	void OnDie()
	{
		isPlaying = false;
	}

	void OnStartPlaying ()
	{
		Invoke("Activate", delay);
	}

	void Activate()
	{
		isPlaying = true;
	}

    private void Update()
    {

		if (isPlaying && Time.deltaTime > 0)
		{
			if(speedBased){
				// In speed mode duration acts as units per second: with a relativeMove length of
				// 10 and duration 2, progress grows 0.2 per second and the end is reached in 5
				// seconds.
				currentAlpha += (duration * Time.deltaTime) / Vector3.Distance(StartPos, StartPos+relativeMove);

		}
			else{
				currentAlpha += Time.deltaTime / duration;
			}
		
		}

		// Vector3.Lerp clamps alpha to 0–1, so the lava stops at the end point even though
		// currentAlpha keeps growing.
		transform.position = Vector3.Lerp(StartPos, StartPos + relativeMove, currentAlpha);


	}

}
