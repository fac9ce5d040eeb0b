// Small helpers for the scene builders: objects, UI elements and persistent prefabs, made as a scene file would hold them.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class Make
{
    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>A button whose onClick calls the target's method by name, as a scene's persistent listener does.</summary>
    public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, object argument = null)
    {
        Button b = Add<Button>(name, parent);
        if (target != null)
        {
            if (argument == null) b.onClick.AddPersistent(target, method);
            else b.onClick.AddPersistent(target, method, argument);
        }
        return b;
    }

    /// <summary>Missing art: a blank placeholder sprite.</summary>
    public static Sprite Sprite(string name, int width = 64, int height = 64)
    {
        Sprite s = UnityEngine.Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    /// <summary>Missing sound: a silent clip of one second.</summary>
    public static AudioClip Clip(string name)
    {
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    public static AudioMixer Mixer(string name, string parameter)
    {
        return new AudioMixer(name, new[] { "Default", "Mute" }, parameter);
    }

    /// <summary>Builds a prefab once per host reset: an asset tree that never runs and that Instantiate copies.</summary>
    public static GameObject Prefab(ref GameObject cache, Func<GameObject> build)
    {
        if (cache == null)
        {
            GameObject made = null;
            Host.Build(() => made = Host.Prefab(build()));
            cache = made;
        }
        return cache;
    }
}
