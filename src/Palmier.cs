/*
 * Poses a palm tree's bones in the editor and sets up its collider at runtime. Update copies angle
 * onto every bone while edit is on and the renderer is visible. When colActive is set, Start turns
 * edit off, then enables col and moves it to parent's x and y; otherwise it turns col off. Last,
 * Start turns this component off.
 */
using UnityEngine;

[ExecuteInEditMode]
public class palmier : MonoBehaviour {

	public bool edit = true;
	public Vector3 angle;
	public Transform[] bones;
	public Transform col;
	public Transform parent;
	public bool colActive;
	Renderer r;
	// Use this for initialization
	void Start () 
	{
		r = GetComponentInChildren<Renderer>();
		edit = false;
		if(col != null && col.GetComponent<Collider2D>() != null)
		{
		if (colActive)
			{
				col.GetComponent<Collider2D>().enabled = true;
				col.transform.position = new Vector3(parent.position.x, parent.position.y, this.transform.position.z);
			}
			else
			{
				 col.GetComponent<Collider2D>().enabled = false;

			}
		}
		this.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!edit || r == null || !r.isVisible){return;}
		for(int i = 0; i < bones.Length; i++)
		{
			bones[i].localEulerAngles = angle;
		}
	}

	
}
