/*
 * Serializable rating state, starting with an empty suggestion, zero count and false flags.
 */
using UnityEngine;

[System.Serializable]
public class RateData
{
    public string lastSuggestion = string.Empty;
    public bool hasRated = false;
    public bool neverRate = false;
    public int numberOfSuggestions = 0;
}
