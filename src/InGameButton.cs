/*
 * Turns OnPress notifications into three flags that other scripts poll: press holds from press to
 * release, while pressDown and pressUp last only until the end of their frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class InGameButton : MonoBehaviour
{
    public bool pressDown;
    public bool press;
    public bool pressUp;

    // Use this for initialization
    void Start()
    {
        pressDown = false;
        press = false;
    }

    /** bool : isDown **/
    void OnPress(bool isDown)
    {
        if (isDown)
        {

            StartCoroutine("buttonPress");
        }
        else
        {
            StartCoroutine("endButtonPress");
        }

    }
    IEnumerator buttonPress()
    {
        Debug.Log(gameObject.name + " PressDown");
        pressDown = true;
        press = true;
        pressUp = false;
        // Waiting for the end of the frame lets other scripts' Update calls in this frame see
        // pressDown before it clears.
        yield return new WaitForEndOfFrame();
        pressDown = false;

    }
    IEnumerator endButtonPress()
    {
        Debug.Log(gameObject.name + " PressUp");
        pressDown = false;
        press = false;
        pressUp = true;
        yield return new WaitForEndOfFrame();
        pressUp = false;
    }
}
