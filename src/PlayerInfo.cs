using UnityEngine;

/// <summary>
/// Per-character data only; it has no behaviour of its own.
/// </summary>
public class PlayerInfo : MonoBehaviour {
    public Sprite headIcon;
    public Sprite powerIcon;
    public Sprite powerIcon2;
    public Sprite alternateJumpIcon;
    public bool hasPower = true;                     // Does this player have powers?
    public bool hasPower2 = false;
    public bool hasPowerLoading = true;
    public GameObject worldMapPrefab;                // This gameObject when loading this character on the overworld

    [Header("Player Override Stats")]
    public int defaultHealthLevel;
    public int defaultSpeedLevel;
    public int defaultJumpHeightLevel;
}
