/*
 * Holds the character and hat catalogues and records the player's chosen character and hat.
 * Selecting writes the identifier into GameData's save, raises the matching static event, then
 * saves locally. Character lookups fall back to the first catalogue entry when nothing matches,
 * while the hat lookup returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]

public class StoreManager : MonoBehaviour
{
    [Header("Characters")]
    public List<Character> characters = new List<Character>();

    [Header("Hats")]
    public List<Hat> hats = new List<Hat>();
    
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one returned.
    /// </summary>
    public static StoreManager instance;

    // Event
    public static Action<string> OnCharacterChange;
    public static Action<string> OnHatChange;

    void Awake()
    {
        instance = this;
    }

    // Equip a hat
    public void EquipHat(string identifier)
    {
        GameData.instance.gameSave.currentHat = identifier;

        if(OnHatChange != null)
        {
            OnHatChange(identifier);
        }

        // Listeners are notified before the save is written.
        GameData.instance.SaveLocal();
    }

    // Select a character
    public void SelectCharacter(string identifier)
    {
        GameData.instance.gameSave.currentCharacter = identifier;

        if(OnCharacterChange != null)
        {
            OnCharacterChange(identifier);
        }

        GameData.instance.SaveLocal();
    }

    public Character GetCharacter(string charName)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].charName == charName)
            {
                return characters[i];
            }
        }
        // No match returns the first character, so the list must not be empty or indexing throws.
        return characters[0];
    }

    public Character CurrentCharacter
    {
        get
        {
            // A null or empty saved identifier means no choice yet, so the first character is
            // used.
            if (GameData.instance.gameSave.currentCharacter != null && GameData.instance.gameSave.currentCharacter != string.Empty)
            {
                return GetCharacter(GameData.instance.gameSave.currentCharacter);
            }
            else
            {
                return characters[0];
            }
        }
    }

    public Character GetCharacter(int charNumber)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].characterNumber == charNumber)
            {
                return characters[i];
            }
        }
        return characters[0];
    }

    public GameObject GetCurrentHat()
    {
        // Stays null when no hat name matches the saved one, including when no hat is saved.
        GameObject hatToEquip = null;

        for (int i = 0; i < hats.Count; i++)
        {
            if (hats[i].hatName == GameData.instance.gameSave.currentHat)
            {
                hatToEquip = hats[i].hatPrefab;
                // Stops at the first matching name, so duplicate names resolve to the earliest
                // entry.
                break;
            }
        }

        return hatToEquip;
    }
}
