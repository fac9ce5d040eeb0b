/*
 * Keeps one instance that survives scene loads and holds whether Easter levels have already been
 * set up.
 */
using UnityEngine;
using UnityEngine.AI;

public class ThemeManager : MonoBehaviour {
	public static ThemeManager Instance;

	[Header("Easter")]
	public bool easterHasInit = false;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else if (Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		// make persistant
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
	}
}
