using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class ThemeSwap : MonoBehaviour
{
    public GameObject    objectToReplace;
    private string       currentTheme;
    public ThemeSwapElement[] themes;

    public enum ThemeName
    {
        Default,
        Christmas,
        Halloween,
        Easter,
    }

    [Serializable]
    public class ThemeSwapElement
    {
        public ThemeName    theme;
        public GameObject[] randomPrefabs;
    }

    
	// Use this for initialization
	void Start ()
    {
        if (objectToReplace == null || themes == null)
            return;

        currentTheme = UnityEngine.RemoteSettings.GetString("Theme", "Default");

        for (int i = 0; i < themes.Length; i++)
        {
            if (themes[i].randomPrefabs == null)
                continue;

            if (themes[i].theme.ToString() == currentTheme && objectToReplace.activeSelf && themes[i].randomPrefabs.Length > 0)
            {
                objectToReplace.SetActive(false);
                int index = UnityEngine.Random.Range(0, themes[i].randomPrefabs.Length);
                Ez.Pooly.Pooly.Spawn(themes[i].randomPrefabs[index].transform, objectToReplace.transform.position, objectToReplace.transform.rotation, objectToReplace.transform.parent);
            }
        }
	}

    // Update is called once per frame
    void Update ()
    {
	}
}
