// Stand-in for DoozyUI's UIElement: showing activates the element's GameObject, hiding deactivates it (no animation is played).
using UnityEngine;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
        public void Show(bool instantAction) { gameObject.SetActive(true); }
        public void Hide(bool instantAction) { gameObject.SetActive(false); }
    }
}
