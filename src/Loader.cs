using UnityEngine;

/// <summary>
/// Holds four edge objects; this class itself never moves or reads them.
/// </summary>
public class Loader : MonoBehaviour
{

	public GameObject left;
	public GameObject right;
	public GameObject top;
	public GameObject bottom;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
