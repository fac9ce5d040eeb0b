using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no behaviour: both Unity callbacks are empty.
/// </summary>
public class Mini_GuiManagerP : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
       
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
