/*
 * Exposes the last awakened ScreenShot through a static field, which is cleared only when that
 * same instance is destroyed.
 */
using UnityEngine;


public class ScreenShot : MonoBehaviour
{

    public static ScreenShot instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    public void TakePicture()
    {

    }


}
