/*
 * Exercises the smaller level helpers in the simulated engine host. These cover themed decorations
 * picked from a remote setting, a manager that survives scene loads, sounds tied to their object,
 * distance-driven audio, camera and material settings, a loading spinner, a sprite scatterer along
 * a terrain path, and the level cinematics. Each test either loads the registered level 1-1 or
 * builds bare objects inside Host.Build. It then advances time with Host.Frame or Host.Seconds
 * before asserting. Shared engine state such as RemoteSettings, RenderSettings and the sent
 * analytics events is read directly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class ExtrasTests : GameTest
{
    /// <summary>
    /// Creates a named object with one component inside Host.Build and returns the component. The
    /// local is filled by the lambda, so it stays null unless Host.Build runs it.
    /// </summary>
    static T Made<T>(string name) where T : Component
    {
        T c = null;
        Host.Build(() => c = new GameObject(name).AddComponent<T>());
        return c;
    }

    [Fact]
    public void TheLevelShowsOnlyTheRemoteThemesDecorations()
    {
        // The theme is set before the level loads and before its first frame runs, so the themed
        // objects can see it when they start.
        RemoteSettings.SetString("Theme", "Christmas");
        Scenes.Register();
        Host.LoadScene("1-1");
        Host.Frame();
        // Takes the first object of every theme. The expected array allows only the first theme's
        // object to stay active, which ties that entry to the remote "Christmas" value.
        GameObject[] decor = Object.FindObjectOfType<ThemeObject>().themes.Select(t => t.objects[0]).ToArray();
        Assert.Equal(new[] { true, false, false }, decor.Select(d => d.activeSelf).ToArray());
        // The swap hides the object it replaces and spawns a SnowRock clone at a fixed spot in the
        // level, (12, 0.3, 0).
        Assert.False(Object.FindObjectOfType<ThemeSwap>().objectToReplace.activeSelf);
        Assert.Equal(new Vector3(12f, 0.3f, 0f), Object.FindObjectsOfType<SpriteRenderer>().Single(r => r.name == "SnowRock(Clone)").transform.position);
    }

    [Fact]
    public void WithNoRemoteThemeTheDefaultDecorStays()
    {
        Scenes.Register();
        Host.LoadScene("1-1");
        ThemeObject themed = Object.FindObjectOfType<ThemeObject>();
        GameObject rock = Object.FindObjectOfType<ThemeSwap>().objectToReplace;
        // Appends a fourth theme named Default whose only object is the rock the swap would
        // replace. With no remote theme set, this entry alone is expected to stay shown while the
        // three level themes go dark.
        themed.themes = themed.themes.Append(new ThemeObject.Theme { themeName = "Default", objects = new[] { rock } }).ToArray();
        Host.Frame();
        Assert.True(rock.activeSelf);
        Assert.All(themed.themes.Take(3), t => Assert.False(t.objects[0].activeSelf));
    }

    [Fact]
    public void ThemeManagerKeepsTheEasterFlagAcrossScenes()
    {
        // The scene factory creates a new ThemeManager on every load, so the second load makes a
        // duplicate. Only one instance may remain, and the flag set before the reload must still
        // be true on it.
        Host.RegisterScene("A", () => new GameObject("Themes").AddComponent<ThemeManager>());
        Host.LoadScene("A");
        ThemeManager.Instance.easterHasInit = true;
        Host.LoadScene("A");
        Host.Frame();
        Assert.True(ThemeManager.Instance.easterHasInit);
        Assert.Single(Object.FindObjectsOfType<ThemeManager>());
    }

    [Fact]
    public void SoundOnEnabledPlaysAndStopsWithItsObject()
    {
        var sound = Made<PlaySoundOnEnabled>("Sound");
        AudioSource source = sound.gameObject.AddComponent<AudioSource>();
        // A ten-second mono clip at 44100 Hz, long enough to still be playing at every check
        // below.
        source.clip = AudioClip.Create("loop", 44100 * 10, 1, 44100, false);
        Host.Frame();
        Assert.True(source.isPlaying);
        // No frame is advanced between SetActive and the assert, so stopping and restarting must
        // happen in the enable and disable callbacks themselves.
        sound.gameObject.SetActive(false);
        Assert.False(source.isPlaying);
        sound.gameObject.SetActive(true);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void TheWaterfallIsHeardOnlyNearTheCamera()
    {
        Scenes.Register();
        Host.LoadScene("1-1");
        // 1.1 seconds is the start-up wait these tests use before the player has control.
        Host.Seconds(1.1f);
        AudioSource waterfall = Object.FindObjectOfType<SpatializedSource>().GetComponent<AudioSource>();
        Assert.True(waterfall.isPlaying);
        // At the spawn point the waterfall plays but at volume 0. Moving the player to x 30 brings
        // it to 1 within three seconds, and moving back fades it to 0, each compared to three
        // decimals.
        Assert.Equal(0f, waterfall.volume);
        Manager.MasterGame.player.transform.position = new Vector3(30, 0.8f, 0);
        Host.Seconds(3f);
        Assert.Equal(1f, waterfall.volume, 3);
        Manager.MasterGame.player.transform.position = new Vector3(0, 0.8f, 0);
        Host.Seconds(3f);
        Assert.Equal(0f, waterfall.volume, 3);
    }

    [Fact]
    public void VisualHelpersApplyTheirSettings()
    {
        Camera cam = null;
        Renderer water = null;
        Transform far = null, rotor = null;
        ParticlePlayer sparks = null;
        Animator intro = null;
        // Builds a camera, lighting parameters, scrolling water, a parallax group, a rotor, a
        // particle player and an intro animator in one block. The captured locals let the asserts
        // below reach them.
        Host.Build(() =>
        {
            cam = new GameObject("Main Camera").AddComponent<Camera>();
            cam.tag = "MainCamera";
            cam.gameObject.AddComponent<EnableDepthBuffer>();
            var light = new GameObject("Light").AddComponent<LightingParams>();
            light.useGradient = true;
            light.skyColor = Color.red;
            water = new GameObject("Water").AddComponent<MeshRenderer>();
            // Two materials are given, and the scroll is checked only on index 1, the water
            // material.
            water.sharedMaterials = new[] { new Material("rock"), new Material("water") };
            water.gameObject.AddComponent<scrollTexture>().scrollSpeed = 0.6f;
            var parallax = new GameObject("Parallax").AddComponent<BackgroundParallaxDistance>();
            parallax.parallaxScale = 1f;
            parallax.parallaxReductionFactor = 1f;
            far = new GameObject("Far").transform;
            far.position = new Vector3(0, 0, 10.2f);
            parallax.backgroundGroups = new[] { far };
            var rotate = new GameObject("Rotor").AddComponent<rotateHelper>();
            rotate.rotation = new Vector3(0, 0, 90);
            rotate.duree = 1f;
            rotor = rotate.transform;
            sparks = new GameObject("Sparks").AddComponent<ParticlePlayer>();
            sparks.gameObject.AddComponent<ParticleSystem>();
            intro = new GameObject("Intro").AddComponent<Animator>();
            // Attaches a States_EndIntro behaviour to an animator state named End; playing that
            // state later must deactivate the intro object.
            intro.AddBehaviour("End", ScriptableBehaviour<States_EndIntro>());
        });
        Host.Frame();
        // One frame applies the start-up settings: the camera gets a depth texture, and because
        // useGradient is on, ambient light becomes trilight with skyColor as its sky colour.
        Assert.Equal(DepthTextureMode.Depth, cam.depthTextureMode);
        Assert.Equal(UnityEngine.Rendering.AmbientMode.Trilight, RenderSettings.ambientMode);
        Assert.Equal(Color.red, RenderSettings.ambientSkyColor);

        cam.transform.position = new Vector3(2, 0, 0);
        Host.Seconds(0.5f);
        // The expected offset is 31/60 of a second times scrollSpeed 0.6. That is the one
        // Host.Frame above plus the thirty frames of half a second, at a sixtieth of a second
        // each.
        Assert.Equal(31 / 60f * 0.6f, water.sharedMaterials[1].GetTextureOffset("_MainTex").x, 3);
        // With parallaxScale and parallaxReductionFactor both 1, the far group at depth 10.2 is
        // expected at x 1 after the camera has moved to x 2.
        Assert.Equal(1f, far.position.x, 3);
        // The rotor is expected at 31/60 of its 90 degrees, the share of its one-second duree that
        // has passed, to one decimal.
        Assert.Equal(31 / 60f * 90f, rotor.localEulerAngles.z, 1);

        // activate starts the attached ParticleSystem, and deactivate(true) stops it, both without
        // a frame in between.
        sparks.activate();
        Assert.True(sparks.GetComponent<ParticleSystem>().isPlaying);
        sparks.deactivate(true);
        Assert.False(sparks.GetComponent<ParticleSystem>().isPlaying);

        intro.Play("End");
        Host.Frame();
        Assert.False(intro.gameObject.activeSelf);
    }

    /// <summary>
    /// Builds a behaviour instance directly through its parameterless constructor so it can be
    /// passed to AddBehaviour.
    /// </summary>
    static T ScriptableBehaviour<T>() where T : StateMachineBehaviour, new() { return new T(); }

    [Fact]
    public void LoadingAnimBuildsItsDotsAndLanguageFlagFollowsTheSystem()
    {
        GameObject dot = null;
        LoadingAnim spinner = null;
        Animator splash = null;
        // The system language is set before the splash is built, so SplashLanguage sees French on
        // its first frame and sets the animator's fr bool.
        Application.systemLanguage = SystemLanguage.French;
        Host.Build(() =>
        {
            // Host.Prefab makes Dot the prefab the spinner clones. It gets one Image child so that
            // every clone carries an Image to tint.
            dot = Host.Prefab(new GameObject("Dot"));
            new GameObject("Image").AddComponent<Image>().transform.SetParent(dot.transform);
            spinner = new GameObject("Spinner").AddComponent<LoadingAnim>();
            spinner.circlePrefab = dot;
            spinner.pointsNb = 4;
            spinner.pointsColor = Color.red;
            splash = new GameObject("Splash").AddComponent<Animator>();
            splash.gameObject.AddComponent<SplashLanguage>();
            new GameObject("Menu").AddComponent<ScreenVisit>().screenName = "menu";
        });
        Host.Frame();
        // Four children match pointsNb, every Image is tinted pointsColor, and the first dot's
        // inner child sits 100 units up.
        Assert.Equal(4, spinner.transform.childCount);
        Assert.All(spinner.GetComponentsInChildren<Image>(), i => Assert.Equal(Color.red, i.color));
        Assert.Equal(100f, spinner.transform.GetChild(0).GetChild(0).localPosition.y, 3);
        Assert.True(splash.GetBool("fr"));
        // ScreenVisit is expected to have sent a screen_visit analytics event by the end of the
        // first frame.
        Assert.Contains(AnalyticsEvent.sent, e => e.Key == "screen_visit");
    }

    [Fact]
    public void FerrObjectGeneratorScattersSpritesAlongThePath()
    {
        FerrObjectGenerator generator = null;
        Host.Build(() =>
        {
            Transform level = new GameObject("Level").transform;
            generator = new GameObject("Ground").AddComponent<FerrObjectGenerator>();
            generator.transform.SetParent(level);
            generator.gameObject.AddComponent<MeshRenderer>();
            generator.gameObject.AddComponent<Ferr2DT_PathTerrain>();
            // A two-vertex path from the origin to (10, 0) gives a straight ten-unit stretch to
            // scatter along.
            generator.gameObject.AddComponent<Ferr2D_Path>().pathVerts.AddRange(new[] { Vector2.zero, new Vector2(10, 0) });
            Sprite grass = Sprite.Create(new Texture2D(128, 64), new Rect(0, 0, 128, 64), new Vector2(0.5f, 0.5f));
            grass.name = "Grass";
            generator.sprites.Add(grass);
            // Fixed spacing of 1 and an emptyRatio of 0 make the placement deterministic, so every
            // slot gets a sprite at a predictable x.
            generator.spacingMin = generator.spacingMax = 1f;
            generator.emptyRatio = 0f;
        });
        Host.Frame();
        generator.Generate();

        Transform placed = generator.container;
        // Successive x values differ by 2.28: the sprite's width of 1.28 units (128 pixels at
        // Sprite.Create's default 100 pixels per unit) plus the spacing of 1. The first sprite
        // sits at half a width, 0.64.
        Assert.Equal(new[] { 0.64f, 2.92f, 5.2f, 7.48f }, placed.Cast<Transform>().Select(t => (float)System.Math.Round(t.position.x, 2)).ToArray());
        Assert.All(placed.Cast<Transform>(), t => Assert.Equal("Grass", t.name));
        // After generating, the generator's own object is inactive, while the placed sprites
        // remain under container.
        Assert.False(generator.gameObject.activeSelf);
    }

    [Fact]
    public void LevelCinematicPlaysOnceAtTheStartUnlessTheLevelIsFinishedAndMusicStopFadesTheMusic()
    {
        Scenes.Register();
        Host.LoadScene("1-1");
        AudioSource music = SoundManager.instance.levelMusic;
        LevelCinematic[] cinematics = Object.FindObjectsOfType<LevelCinematic>();
        // Single also asserts that exactly one of the level's cinematics launches at level start.
        GameObject intro = cinematics.Single(c => c.launchAtStartLevel).firstCinematicElement;
        Host.Seconds(1.1f);
        Assert.True(intro.activeSelf);
        // Skipping hides the intro and sends the cutscene start and skip events in that order.
        // Calling EnablePlayer afterwards must not bring the intro back.
        Program.Run("click SkipIntro");
        Assert.False(intro.activeSelf);
        Assert.Equal(new[] { "cutscene_start", "cutscene_skip" }, AnalyticsEvent.sent.Select(e => e.Key).ToArray());
        Manager.MasterGame.EnablePlayer();
        Assert.False(intro.activeSelf);

        PlayerManager player = Manager.MasterGame.player;
        // Reaching x 24 triggers the second cinematic while the music still plays. From x 30 the
        // music stop fades the level music until it has stopped 3.2 seconds later.
        player.transform.position = new Vector3(24, 0.8f, 0);
        Host.Frames(2);
        Assert.True(cinematics.Single(c => !c.launchAtStartLevel).firstCinematicElement.activeSelf);
        Assert.True(music.isPlaying);
        player.transform.position = new Vector3(30, 0.8f, 0);
        Host.Seconds(3.2f);
        Assert.False(music.isPlaying);

        // Marking the level finished and replaying the sync callback removes every LevelCinematic,
        // so the cinematics only stay on unfinished levels.
        GameData.instance.currentLevelData.finished = true;
        GameData.OnFinishSyncing();
        Assert.False(Object.FindObjectOfType<LevelCinematic>());
    }
}
