using System.Linq;
using DigitalRuby.SoundManagerNamespace;
using Lean;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code in place of the engine's scene file: only the objects, components and
/// values that the scripts look up or that their jobs need.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Clears the engine, starts the Android activity and builds the scene; gives the GM.
    /// </summary>
    public static GM Build()
    {
        Engine.Reset();
        AndroidJavaClass.currentActivity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");

        // Sound sources 0 click, 1 crash, 2 success, 3 to 5 extra cheers, as GM and AdPopManager send them.
        var camera = new GameObject("Camera");
        camera.AddComponent<Camera>();
        var audio = camera.AddComponent<AudioManager>();
        audio.SoundAudioSources = new[] { "click", "crash", "success", "cheer3", "cheer4", "cheer5" }.Select(clip => Source(camera, clip)).ToArray();
        audio.MusicAudioSources = new[] { Source(camera, "music") };

        new GameObject("_NativeManager").AddComponent<NaitiveManager>();

        var gm = new GameObject("_GM").AddComponent<GM>();
        gm.MapContainer = new GameObject("MapContainer");
        gm.GameCanvas = new GameObject("GameCanvas");
        gm.Counter = Child("Counter", gm.GameCanvas).AddComponent<Text>();
        gm.LoadingBg = Child("LoadingBg", gm.GameCanvas).AddComponent<RawImage>();
        gm.LoadingImage = Child("LoadingImage", gm.LoadingBg.gameObject).AddComponent<Image>();
        gm.StartUfo = new GameObject("StartUfo");
        gm.Cone = Child("Cone", gm.StartUfo);
        gm.GuideLine = new GameObject("GuideLine").AddComponent<SpriteRenderer>();
        gm.SuccessAudio = audio.SoundAudioSources[2];

        new GameObject("SimplePooling").AddComponent<SimplePooling>().Prefab = Template<LeanPooledRigidbody>("Cube");
        new GameObject("SimpleDelayedPooling").AddComponent<SimpleDelayedPooling>().Prefab = Template<LeanPooledRigidbody2D>("Square");
        return gm;
    }

    static AudioSource Source(GameObject owner, string clip)
    {
        var source = owner.AddComponent<AudioSource>();
        source.clip = new AudioClip { name = clip };
        return source;
    }

    static GameObject Child(string name, GameObject parent)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>
    /// An inactive object for the pools to clone.
    /// </summary>
    static GameObject Template<T>(string name) where T : Component
    {
        var template = new GameObject(name);
        template.AddComponent<T>();
        template.SetActive(false);
        return template;
    }
}
