using UnityEngine;

public class scrollTexture : MonoBehaviour {

    public float scrollSpeed = 0.1f;
    public int materialIndex = 1;

    float offset;
    Material m;

	// Use this for initialization
	void Start () {
        // The shared material is used, so every renderer using it scrolls together. The index must
        // exist on this renderer.
        m = GetComponent<Renderer>().sharedMaterials[materialIndex];
	}
	
	// Update is called once per frame
	void Update () {
        offset = (offset + Time.deltaTime * scrollSpeed) % 1;
        m.SetTextureOffset("_MainTex", new Vector2(offset, 0));
    }
}
