/*
 * Serializable message record: sender and recipient ids, type, text, name, key.
 */
using UnityEngine;

[System.Serializable]
public class MessageContent
{
    public string fromId;
    public string type;
    public string toId;
    public string msg;
    public string displayName;
    public string key;
}
