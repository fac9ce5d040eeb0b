/*
 * Shows the current character's world-map model under container. Each model is created once, keyed
 * by its character prefab's name, and cached in characters. Only the cached model that matches the
 * current selection is activated. This runs at Start and on every StoreManager.OnCharacterChange.
 * The event's string is ignored, and the selection is always read from GameData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FactoryStudio : MonoBehaviour
{
    public Transform container;
    public Dictionary<string, GameObject> characters = new Dictionary<string, GameObject>();

    private void Awake()
    {
        StoreManager.OnCharacterChange += SetCharacter;
    }
    private void OnDestroy()
    {
        StoreManager.OnCharacterChange -= SetCharacter;
    }

    // Use this for initialization
    void Start ()
    {
        SetCharacter(string.Empty);   
    }

    void SetCharacter(string s)
    {
		if (container != null)
		{
			// The key is the character prefab's name, but the object created is that prefab's
			// PlayerInfo.worldMapPrefab.
			if (!characters.ContainsKey(StoreManager.instance.GetCharacter(GameData.instance.gameSave.currentCharacter).prefab.name))
			{
				var tmp = Instantiate(StoreManager.instance.GetCharacter(GameData.instance.gameSave.currentCharacter).prefab.GetComponent<PlayerInfo>().worldMapPrefab, container.position, container.rotation);
				// The model is spawned at the container's pose first, so parenting keeps it in
				// place.
				tmp.transform.SetParent(container);
				characters.Add(StoreManager.instance.GetCharacter(GameData.instance.gameSave.currentCharacter).prefab.name, tmp);
			}
		}
		
		// This loop runs even without a container, toggling already cached models.
		foreach (var c in characters.Keys)
		{
            characters[c].SetActive(c == StoreManager.instance.GetCharacter(GameData.instance.gameSave.currentCharacter).prefab.name);
		}
    }


    // Update is called once per frame
    void Update ()
    {
		
	}
}
