using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// Collectible gem counted per scene. Once given a target, it accelerates toward it.
/// </summary>
public class Gem : MonoBehaviour
{
	public int TotalGems;
    public static int gemsTotal;

	/// <summary>
	/// The static count is taken again on every scene load. This handler runs after the Awake calls
	/// of the new scene, so it counts the new scene's gems.
	/// </summary>
	private void OnLevelLoaded(Scene s,LoadSceneMode m){
		gemsTotal = FindObjectsOfType<Gem>().Length;
	}

	private void Awake () {
		// Each gem subscribes, so a load runs the count once per live gem, which is harmless
		// because the count is idempotent.
		SceneManager.sceneLoaded += OnLevelLoaded;
        if (Manager.MasterGame != null)
            Manager.MasterGame.gemsTotal++;
        gemsTotal ++;
	}

	void OnDestroy(){
		SceneManager.sceneLoaded -= OnLevelLoaded;
	}

	void Start () {
		transform.rotation = Quaternion.identity;
		body = GetComponent<Rigidbody2D>();
	}
	Transform _target;
	[HideInInspector]
	public Transform target
	{
		get {
			return _target;
		} set {
			_target = value;
			isAttracted = _target != null;
		}
	}
	Rigidbody2D body;
	bool isAttracted;
	void Update () {
		if(isAttracted){
			// Speed grows by acceleration each second up to maxSpeed: after 2 s it is 20, and it
			// is capped at 50.
			currentSpeed = Mathf.Clamp(currentSpeed + Time.deltaTime * acceleration,0,maxSpeed);
			body.velocity = (Vector2)(target.position - transform.position).normalized * currentSpeed;
		}
	}
	float currentSpeed;
	float attractionForce = 20;
	float maxSpeed = 50;
	float acceleration = 10;

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.CompareTag("Player")){
            Manager.MasterGame.ajoutGem(gameObject);
		}
	}
	public void UpdateCoinCount () {
		TotalGems = FindObjectsOfType<Gem> ().Length;
	}

    public void StartAttraction(Transform t)
    {
		// Start has not cached the body yet, so attraction is ignored.
		if(body == null){
			return;
		}
        target = t;
		body.isKinematic = false;
    }

}
