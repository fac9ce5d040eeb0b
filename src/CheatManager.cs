/*
 * Keeps a single CheatManager that survives scene loads; RemovePremium sets the shared game data's
 * forceNoPremium flag.
 */
using UnityEngine;

public class CheatManager : MonoBehaviour
{
    public static CheatManager instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A later duplicate destroys its own object and returns before DontDestroyOnLoad.
            GameObject.Destroy(gameObject);
            return;
        }
        GameObject.DontDestroyOnLoad(gameObject);
    }

    public void RemovePremium()
    {
        Debug.Log("Remove Premium");
        GameData.instance.forceNoPremium = true;
    }
}
