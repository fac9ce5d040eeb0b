/*
 * Keeps the player's shown hat in step with the store's current hat. It listens to StoreManager's
 * static hat-change event for its lifetime and refreshes once at Start. Each refresh clears the
 * container, then either spawns the current hat prefab under it or re-shows the default hat
 * object.
 */
using UnityEngine;

public class PlayerHat : MonoBehaviour
{
    public Transform hatContainer;
    public Transform defaultHatContainer;
    private GameObject hat;

    private void Awake() {
        StoreManager.OnHatChange += UpdateHat;
    }

    private void OnDestroy() {
        // The event is static, so without this it would still call this destroyed component.
        StoreManager.OnHatChange -= UpdateHat;
    }

    private void Start() {
        // UpdateHat ignores its argument; this call shows a hat chosen before any event fires.
        UpdateHat(string.Empty);
    }

    private void UpdateHat(string s) {
        if (hatContainer) {
            foreach (Transform child in hatContainer) {
                Destroy(child.gameObject);
            }
        }

        if (hatContainer && StoreManager.instance.GetCurrentHat() != null) {
            if (defaultHatContainer != null)
                defaultHatContainer.gameObject.SetActive(false);
 
            hat = Instantiate(StoreManager.instance.GetCurrentHat(), hatContainer.position, hatContainer.rotation);
            // After parenting, the local transform is reset so the hat sits at the container's
            // origin with unit local scale.
            hat.transform.SetParent(hatContainer);
            hat.transform.localPosition = Vector3.zero;
            hat.transform.localRotation = Quaternion.identity;
            hat.transform.localScale = Vector3.one;
        } else if (defaultHatContainer != null) {
            defaultHatContainer.gameObject.SetActive(true);
        }
    }
}
