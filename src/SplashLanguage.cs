using UnityEngine;

public class SplashLanguage : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        if (GetComponent<Animator>() != null)
        {
            // The "fr" flag is true only when the device language is French, false for every other
            // language.
            GetComponent<Animator>().SetBool("fr", Application.systemLanguage.ToString() == "French");
        }
        Debug.Log(Application.systemLanguage.ToString());
    }

    // Update is called once per frame
    void Update()
    {

    }
}
