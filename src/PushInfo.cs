/*
 * Serializable pairing of an id list and message text, both initialised non-null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PushInfo
{
    public List<string> ids = new List<string>();
    public string msg = string.Empty;
}
