/*
 * World-map singleton. Awake spawns GameData from a prefab if none exists, keeps the first
 * instance and caches the store products. Start refreshes player info, waits a frame, resets both
 * audio mixers to their "Default" snapshot, then finds the last unlocked node. Generate is an
 * editor step: it rebuilds line meshes between consecutive nodes of the first six path containers
 * and gives every Node a trigger SphereCollider and its level data.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class WorldManager : MonoBehaviour
{
	public GameObject gameDataPrefab;

	public Material[] nodeMaterials;

	public GameData gameData;
	public static WorldManager instance;
	public GameObject linePrefab;
	public Level selectedLevel;


	public List<WorldPath> worlds;

	public WorldMapCam cam;


	public Node currentNode;
	public Node lastUnlockedNode;
	public List<Transform> mainPathContainer;
	public Transform childPathsParent;
	public Transform lineContainer;
	public bool isMovingOnMap = false;
	public bool canClickOnNode = false;


	private int kn;
	private Vector3 tgt;
	private float alpha = 0f;

	public GameObject boutiqueContainer;
	public StoreProduct[] products;

	[Header("Lines")]
	public GameObject lineMeshPrefab;
	public float lineWidth = 0.5f;
	public float yOffset = 0.02f;


	void Awake ()
	{
		if (GameData.instance == null && gameDataPrefab != null)
		{
			Instantiate(gameDataPrefab);
		}

		if (instance == null)
		{
			instance = this;

		}
		else if (instance != this)
		{
			// A duplicate manager destroys its whole GameObject, so any other components on that
			// object go too.
			Destroy(this.gameObject);
		}

		if (boutiqueContainer)
		{
			// Passing true includes inactive children.
			products = boutiqueContainer.GetComponentsInChildren<StoreProduct>(true);
		}
	}

	//DESTROY
	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	// Use this for initialization
	System.Collections.IEnumerator Start ()
	{
		//UPDATE PLAYER
		PlayFabManager.instance.UpdateInfo();

		yield return new WaitForEndOfFrame();

		GameData.instance.MusicMixer.FindSnapshot("Default").TransitionTo(0);
		GameData.instance.SFXMixer.FindSnapshot("Default").TransitionTo(0);


		//Lock/Unlock Logic
		for (int i = 0; i < worlds.Count; i++)
		{
			// Each world's nodes are walked in order, stopping at the first locked one. For
			// unlocked, unlocked, locked, the result is the second node, because a locked node
			// replaces lastUnlockedNode only while it is still null.
			for (int n = 0; n < worlds[i].nodes.Count; n++)
			{
				if (lastUnlockedNode == null || worlds[i].nodes[n].levelData.unlocked)
				{
					lastUnlockedNode = worlds[i].nodes[n];
				}

				if (!worlds[i].nodes[n].levelData.unlocked)
				{
					break;
				}
			}
		}
	}

	public void SelectLevel(Node node)
	{
		currentNode = node;
	}


	//EDITOR
	public void Generate ()
	{
		worlds = new List<WorldPath>();
		Transform prevNode = null;
		Transform nextNode = null;
		//Clear Lines
		while (lineContainer.childCount > 0)
		{
			// Always removes child 0, since the child list shifts after each immediate destroy.
			DestroyImmediate(lineContainer.GetChild(0).gameObject);
		}
		for (int c = 0; c < mainPathContainer.Count; c++)
		{
			// Only the first six containers get lines; any later ones are skipped.
			if (c < 6)
			{
				for (int i = 0; i < mainPathContainer[c].childCount; i++)
				{
					if (i == 0)
					{
						// The first child only seeds prevNode; each later child gets a line drawn
						// from the node before it.
						prevNode = mainPathContainer[c].GetChild(i); continue;
					}
					else
					{
						//Calculating the rotation
						nextNode = mainPathContainer[c].GetChild(i);
						Vector3 direction = nextNode.position - prevNode.position;
						Vector3 dir = direction.normalized;
						Vector3 flatDir = dir;
						flatDir.y = 0;
						// The line starts 0.32 units past the previous node along the flat
						// direction, is lifted by yOffset along that node's up and faces the next
						// node, then is moved a quarter width to its local right.
						Transform myLine = Instantiate(lineMeshPrefab, prevNode.position + prevNode.up*yOffset + flatDir*0.32f, Quaternion.LookRotation(dir), lineContainer).transform;
							myLine.Translate(lineWidth*0.25f, 0, 0);
						var mesh = new Mesh();
						// The near edge spans -lineWidth/4 to 3*lineWidth/4 in local x; width 0.5
						// gives -0.125 to 0.375. The far corners mirror this 0.32 short of the
						// next node, converted into the line's local space.
						mesh.vertices = new[]
						{
							-Vector3.right* (lineWidth/2 - (lineWidth/4)),
							Vector3.right* (lineWidth/2 + (lineWidth/4)),
							myLine.InverseTransformPoint(nextNode.position - flatDir*0.32f + nextNode.up * yOffset - myLine.right * ((lineWidth/2)-(lineWidth/4))),
							myLine.InverseTransformPoint(nextNode.position - flatDir*0.32f + nextNode.up * yOffset + myLine.right * ((lineWidth/2)+(lineWidth/4)))
						};
						int[] tri = new int[6];
						float dist = Vector3.Distance(prevNode.position, nextNode.position);
						// The two triangles (0,2,1) and (2,3,1) cover the quad.
						tri[0] = 0;
						tri[1] = 2;
						tri[2] = 1;

						tri[3] = 2;
						tri[4] = 3;
						tri[5] = 1;
						mesh.triangles = tri;

						Vector2[] newUVs = new Vector2[mesh.vertices.Length];

						Vector3[] normals = new Vector3[4];
						normals[0] = -Vector3.forward;
						normals[1] = -Vector3.forward;
						normals[2] = -Vector3.forward;
						normals[3] = -Vector3.forward;

						mesh.normals = normals;


						List<Vector2> newUV = new List<Vector2>();


						// U runs 0 to 1 across the width and V runs 0 to dist along it. With nodes
						// 3 units apart, the texture repeats three times, measured between node
						// centres rather than the trimmed ends.
						newUV.Add(new Vector2(0, 0));
						newUV.Add(new Vector2(1, 0));

						newUV.Add(new Vector2(0, dist));
						newUV.Add(new Vector2(1, dist));
						mesh.uv = newUV.ToArray();
						myLine.GetComponent<MeshFilter>().mesh = mesh;
						prevNode = nextNode;
						myLine.name = "line-"+nextNode.name;
					}
				}
			}}
		// Every Node in the scene gets a trigger SphereCollider, added if missing, and a SetLevel
		// call with gameData and this manager.
		Node[] testLevels = FindObjectsOfType<Node>();
		for (int t = 0; t < testLevels.Length; t++)
		{
			if (testLevels[t].gameObject.GetComponent<SphereCollider>() == null)
			{
				testLevels[t].gameObject.AddComponent<SphereCollider>();
			}
			testLevels[t].gameObject.GetComponent<SphereCollider>().isTrigger = true;
			testLevels[t].SetLevel(gameData, this);
		}
	}


}
