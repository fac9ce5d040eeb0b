/*
 * Moves a hang point along a chain of bone transforms so a player can hang from a vine. Start
 * flattens the bones into segments with cumulative distances and adds one trigger per segment.
 * When LianeBoneScript reports a touched trigger, OnLianeEnter parents the player to dummy and
 * turns the grab point into DummyPos, a 0–1 fraction of the total length. MoveDummy changes that
 * fraction, and LateUpdate turns it into a segment index, a dummy pose and a velocity while
 * isOnLiane is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Liane : MonoBehaviour
{

	public Transform rootBone;
	AudioSource aud; // son du grimper

	[Serializable]
	public class LianeBone{
		public Transform startPos;
		public Transform endPos;
		/// <summary>
		/// Distance along the vine from rootBone to startPos, which is the sum of all earlier
		/// segment lengths.
		/// </summary>
		public float startDist;
		public float boneLength;
		public CircleCollider2D col;

	}

	public List<LianeBone> bones = new List<LianeBone>();

	public class PlayersOnLiane{
		public PlayerManager player;
		public GameObject lianeDummy;
	}
	public List<PlayersOnLiane> players;
	public int currentBone;
	public float currentDist;
	public bool isOnLiane;
	public bool canHang = true;
	public Transform dummy;
	/// <summary>
	/// Dummy position as a fraction of TotalDist; SetCurrentBone multiplies it back into a
	/// distance.
	/// </summary>
	[Range(0.05f,0.98f)]public float DummyPos;
	public Vector2 velocity;
	public Vector3 lastDummyPos;
	public float TotalDist;

	public List<Transform> AllBones = new List<Transform>();
	void Start ()
	{
		aud = GetComponent<AudioSource> ();
		TotalDist = 0;
		DummyPos = 0.05F;
		// When no bones were assigned, collects every descendant of rootBone in depth-first order.
		if(AllBones.Count == 0){
			GetAllChilds(this.rootBone);
		}
		for (int i = 0; i < AllBones.Count; i++)
		{
			LianeBone b = new LianeBone();
			// Segments are chained, each starting where the previous one ends, so lengths 2 and 3
			// give startDist 0 and 2 and a TotalDist of 5.
			if(i==0){
				b.startPos = rootBone;
			}else{
				b.startPos = bones[i-1].endPos;}
			b.endPos = AllBones[i];
			b.startDist = TotalDist;
			b.boneLength = Vector3.Distance(b.startPos.position, b.endPos.position);
			 TotalDist += b.boneLength;
			bones.Add(b);
		}
		AddCols();

	}

	void LateUpdate ()
	{
		if (isOnLiane)
		{
			SetCurrentBone();
			SetDummyPos();
		// Velocity is skipped on zero-delta frames to avoid dividing by zero, but lastDummyPos is
		// still updated on every frame.
		if(Time.deltaTime > 0)
			velocity = (new Vector2(dummy.transform.position.x, dummy.transform.position.y) - new Vector2(lastDummyPos.x, lastDummyPos.y)) / Time.deltaTime;
			lastDummyPos = dummy.transform.position;
		}
	}
	List<Transform> GetAllChilds (Transform transformForSearch)
	{
     List<Transform> childs = new List<Transform>();
     foreach (Transform child in transformForSearch)
         {
             AllBones.Add(child);
             GetAllChilds (child);
         }
         return childs;
	
	}

	public void SetCurrentBone ()
	{
		// With the segments above, DummyPos 0.5 gives currentDist 2.5; bone 0 covers 0–2, so the
		// scan picks bone 1 (2–5). Ranges are inclusive, so in the scan a joint distance matches
		// the earlier segment, and if nothing matches, currentBone keeps its value.
		currentDist = DummyPos * TotalDist;
		if (bones[currentBone].startDist <= currentDist && bones[currentBone].startDist + bones[currentBone].boneLength >= currentDist)
		{
			return;
		}

		for (int i = 0; i < bones.Count; i++)
		{
			if (bones[i].startDist <= currentDist && bones[i].startDist + bones[i].boneLength >= currentDist)
			{
				currentBone = i;
				break;
			}
		}
	}

	public void SetDummyPos ()
	{
		if (bones == null) return;

		// v is the fraction inside the segment, (2.5 - 2) / 3 ≈ 0.17, and is used for both the
		// position and the Euler angle interpolation.
		float v = (currentDist - bones[currentBone].startDist) / bones[currentBone].boneLength;
		Vector3 pos = Vector3.Lerp(bones[currentBone].startPos.position, bones[currentBone].endPos.position, v);
		Vector3 euler = Vector3.Lerp(bones[currentBone].startPos.eulerAngles, bones[currentBone].endPos.eulerAngles, v);

		dummy.position = pos; 
		dummy.eulerAngles = euler + Vector3.forward * 90;
	}
	void AddCols ()
	{
		// Starting at 1 leaves bone 0 without a collider, so its col stays null and OnLianeEnter
		// cannot match it.
		for (int i = 1; i < bones.Count; i++)
		{
			GameObject g = new GameObject();
			CircleCollider2D col = g.AddComponent<CircleCollider2D>();
			col.isTrigger = true;
			LianeBoneScript script = g.AddComponent<LianeBoneScript>();
			script.liane = this;
			g.transform.SetParent(bones[i].startPos);
			// A circle at the segment midpoint with a radius of half the length spans the segment
			// from end to end.
			g.transform.position = Vector3.Lerp(bones[i].startPos.position, bones[i].endPos.position, 0.5f);
			g.transform.localEulerAngles = Vector3.zero;
			col.radius = bones[i].boneLength / 2;
			col.gameObject.layer = LayerMask.NameToLayer("TrigZone");
			bones[i].col = col;
			// This assignment comes after the TrigZone one on the same object, so layer 25 is the
			// one that remains.
			g.layer = 25;
			g.tag = "LianeBone";
		}
	}

	public void OnLianeEnter (Collider2D col, PlayerManager player)
	{
		// Entries made while already on the vine are ignored.
		if (!isOnLiane)
		{
			if (aud)
			{
				aud.Play();
			}
			isOnLiane = true;
			bool boneFound = false;
			

			for (int i = 0; i < bones.Count; i++)
			{
				if (col == bones[i].col)
				{
					boneFound = true;
					currentBone = i;

					float forwardAngle = Vector2.Angle(bones[i].endPos.position - bones[i].startPos.position, player._dummies.GymHang.position - bones[i].startPos.position);
					// hangDist is the scalar projection of the GymHang point onto the segment
					// direction: at 60 degrees and distance 2 it is cos(60°)·2 = 1 unit from
					// startPos.
					float hangDist = Mathf.Cos(Mathf.Deg2Rad * forwardAngle) * Vector2.Distance(bones[i].startPos.position, player._dummies.GymHang.position);

					player.liane = this;
					player.transform.SetParent(dummy);
					player.transform.localEulerAngles = new Vector3(0 , 0, 90);
					Vector3 back = player._dummies.LianeHang != null ? player._dummies.LianeHang.localPosition : new Vector3(1.68f,-0.39f, 0);
					// The hang offset's y is mirrored by the sign of facing, and z keeps the
					// player's current depth.
					back.y = back.y * Mathf.Sign(player._states.facing);
					back.z = player.transform.localPosition.z;
					player.transform.localPosition = back;

					// Converts the projected distance into the 0–1 fraction; unlike in MoveDummy,
					// this value is not clamped.
					DummyPos = (bones[i].startDist + hangDist) / TotalDist;
					SetCurrentBone();
					SetDummyPos();
					break;
				}

				
			}
			if (!boneFound)
			{
				Debug.Log("Error ! Liane bone not found");
			}
		}
		
	}

	public void getOffLiane (PlayerManager player)
	{
		isOnLiane = false;
		if (aud)
		{
			aud.Stop();
		}
	}

	public void MoveDummy (float v)
	{
		// v is scaled to 5 units per second and divided by TotalDist to become a fraction, and
		// positive v moves toward rootBone. With v 1, a 0.02 s frame and TotalDist 10, DummyPos
		// drops by 0.01.
		float d = DummyPos - v * 5 * Time.deltaTime / TotalDist;
		DummyPos = Mathf.Clamp(d, 0.05f, 0.98f);
	}

	public float CalcAngle (PlayerManager player)
	{
		float angle;
		int pInLiane;
		// The sign is +1 when the player is right of the vine's transform and flips when facing is
		// -1, so a player on the right facing -1 gets a negative angle.
		if (this.transform.position.x < player.transform.position.x)
			pInLiane = 1;
		else 
			pInLiane = -1;
		if (player._states.facing == -1)
			pInLiane = -pInLiane;

		angle = (Vector2.Angle(Vector2.down, player.transform.position - this.transform.position) * pInLiane);

		return angle;
	}
}
