/*
 * On start, reads the "Theme" remote setting, falling back to "Default". It then turns on the
 * objects of the theme whose name matches and turns off the objects of every other theme.
 */
using UnityEngine;

public class ThemeObject : MonoBehaviour
{

    string currentTheme;
    public Theme[] themes;

    [System.Serializable]
    public class Theme
    {
        public string themeName;

        public GameObject[] objects;
    }

    void Start()
    {
        if (themes == null) { return; }

        currentTheme = RemoteSettings.GetString("Theme", "Default");

        for (int i = 0; i < themes.Length; i++)
        {

            if (themes[i].objects == null) { continue; }

            // The names must match exactly. If no theme matches, every listed object is turned
            // off.
            bool active = themes[i].themeName == currentTheme;

            for (int j = 0; j < themes[i].objects.Length; j++)
            {
                if (themes[i].objects[j] != null)
                {
                    themes[i].objects[j].SetActive(active);
                }
            }
        }
    }

    void Update()
    {

    }
}
