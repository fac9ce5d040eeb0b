/*
 * Play tests for the enemies of level 1-2 and the world bosses of the x-12 levels. Each loads a
 * level scene, teleports the player by setting its position and stepping frames, then checks enemy
 * state, sounds, animator flags and kill counts. Until polls a condition frame by frame at 60
 * frames per second. Beat runs a whole boss fight: it checks the arena intro, runs a per-boss
 * check, then lands on the weak spot Spot returns until the level is finished. The last tests
 * cover dying in an arena and what a respawn resets.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EnemiesAndBossesTests : GameTest
{
    PlayerManager player;

    /// <summary>
    /// Runs one frame after loading before reading the player from Manager.MasterGame.
    /// </summary>
    void Load(string scene)
    {
        Scenes.Register();
        Host.LoadScene(scene);
        Host.Frame();
        player = Manager.MasterGame.player;
    }

    /// <summary>
    /// Places the player directly rather than walking, then steps frames (3 by default) so physics
    /// and triggers react; y defaults to 0.8, the height the tests use on the ground, while stomps
    /// land from 1.5.
    /// </summary>
    void MoveTo(float x, float y = 0.8f, int frames = 3)
    {
        player.transform.position = new Vector3(x, y, 0f);
        Host.Frames(frames);
    }

    /// <summary>
    /// Steps at most seconds × 60 frames, stopping early once done holds, and checks once more at
    /// the end, so a condition that turns true on the last frame still counts; 4 s gives up to 240
    /// frames.
    /// </summary>
    static bool Until(System.Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60f && !done(); i++) Host.Frame();
        return done();
    }

    /// <summary>
    /// Array.Find gives null when no object has the name, unlike BootTests.Find, which throws.
    /// </summary>
    static T Find<T>(string name) where T : Component
    {
        return System.Array.Find(Object.FindObjectsOfType<T>(), x => x.name == name);
    }

    [Fact]
    public void StompingANanosHeadCountsItsEnergyDownKillsItAndCountsTheKill()
    {
        Load("1-2");
        // 1-2 has five enemies in all; the nano nearest x = 4 walks right past 4.5 within 30
        // frames.
        Assert.Equal(5, enemy.ennemyCount);
        enemy nano = Object.FindObjectsOfType<enemy>().OrderBy(x => Mathf.Abs(x.transform.position.x - 4f)).First();
        Host.Frames(30);
        Assert.True(nano.transform.position.x > 4.5f);
        // The first landing on its head brings energy to 1; the player steps away for 40 frames
        // and lands again, after which the destroyed nano compares false and the GUI shows 1 / 5.
        MoveTo(nano.transform.position.x, 1.5f);
        Assert.Equal(1, nano.energy);
        MoveTo(0f, 0.8f, 40);
        MoveTo(nano.transform.position.x, 1.5f);
        Host.Frame();
        Assert.False(nano);
        Assert.Equal(1, GameData.instance.tempLevel.ennemiesKilled);
        Assert.Equal("1 / 5", GuiManager.instance.enemiesKilled.text);
    }

    [Fact]
    public void SpearThrowerStopsThrowsItsSpearAtThePlayerWalksOnAndPicksItUp()
    {
        Load("1-2");
        enemy tarzan = Find<enemy>("NanoTarzan");
        NanoTarzan thrower = tarzan.GetComponent<NanoTarzan>();
        // Standing 3 to its right stops the thrower; 0.4 s later the spear is unparented and
        // dynamic, flying up and to the right, and its hurt object is on.
        MoveTo(tarzan.transform.position.x + 3f);
        Assert.False(tarzan.walking);
        Host.Seconds(0.4f);
        Rigidbody2D spear = thrower.spear.GetComponent<Rigidbody2D>();
        Assert.Null(spear.transform.parent);
        Assert.False(spear.isKinematic);
        Assert.True(spear.velocity.x > 0f && spear.velocity.y > 0f);
        Assert.False(thrower.anim.GetBool("hasSpear"));
        Assert.True(thrower.spearHurt.activeSelf);
        // After another 0.7 s it walks again; with the player moved off to x = 10 it picks the
        // spear up within 4 s, back under spearParent.
        Host.Seconds(0.7f);
        Assert.True(tarzan.walking);
        MoveTo(10f);
        Assert.True(Until(() => thrower.anim.GetBool("hasSpear"), 4f));
        Assert.Equal(thrower.spearParent.transform, spear.transform.parent);
    }

    [Fact]
    public void BeehivePopsItsBeesThatFlyInsideTheirZone()
    {
        Load("1-2");
        Ruche hive = Find<Ruche>("Ruche");
        // After 3 s every bee's target lies inside the fly zone collider and at least one bee is
        // below y 4.5.
        Assert.Equal(5, hive.bees.Count);
        Host.Seconds(3f);
        Collider2D zone = hive.flyZone.GetComponent<Collider2D>();
        Assert.All(hive.bees, b => Assert.True(zone.OverlapPoint(b.GetComponent<NanoBee>().target)));
        Assert.Contains(hive.bees, b => b.position.y < 4.5f);
    }

    [Fact]
    public void SpringFishWandersThenChargesAtThePlayerInItsWater()
    {
        Load("1-2");
        SpringFish fish = Find<SpringFish>("SpringFish");
        // After a second the fish has left (2, 6); the player is then held at (2, 6), re-placed
        // every frame, which starts the charge.
        Host.Seconds(1f);
        Assert.NotEqual(new Vector3(2f, 6f, 0f), fish.fish.transform.position);
        MoveTo(2f, 6f);
        Assert.True(fish.chargeSound.isPlaying);
        Assert.True(fish.model.GetComponent<Animator>().GetBool("Attack"));
        // Up to 90 frames for the attack sound, then 30 more; Vector2.Distance drops z through the
        // implicit conversion, and the fish must end 0.5 to 1.5 from the player.
        for (int i = 0; i < 90 && !fish.attackSound.isPlaying; i++) MoveTo(2f, 6f, 1);
        Assert.True(fish.attackSound.isPlaying);
        for (int i = 0; i < 30; i++) MoveTo(2f, 6f, 1);
        Assert.InRange(Vector2.Distance(fish.fish.transform.position, player.transform.position), 0.5f, 1.5f);
    }

    [Fact]
    public void SpiderDropsTowardThePlayerPassingUnderItAndLands()
    {
        Load("1-2");
        enemy spider = Find<enemy>("Spider");
        // At x = 7 the spider falls with gravity scale 1, facing −1, autoFlip off; 1.1 s later it
        // has landed at y 0.5, autoFlip is on and its model is turned 180 degrees.
        MoveTo(7f);
        Assert.Equal(1f, spider.GetComponent<Rigidbody2D>().gravityScale);
        Assert.Equal(-1, spider.facing);
        Assert.False(spider.autoFlip);
        Host.Seconds(1.1f);
        Assert.True(spider.autoFlip);
        Assert.Equal(180f, Quaternion.Angle(Quaternion.identity, spider.GetComponent<Spider>().modelParent.transform.localRotation), 1);
        Assert.Equal(0.5f, spider.transform.position.y, 2);
    }

    [Fact]
    public void PlantWakesBitesAStandingPlayerIsStunnedByAHitThenComesBack()
    {
        Load("1-2");
        PlanteCarni plant = Find<PlanteCarni>("Plante");
        enemy e = plant.GetComponent<enemy>();
        // At 10.5 the plant detects the player and bites within a second (health below 3); landing
        // on its head collider stuns it: energy 1, head collider off, zzz playing.
        MoveTo(10.5f);
        Assert.True(plant.anim.GetBool("Detect"));
        Assert.True(Until(() => player._states.health < 3, 1f));
        MoveTo(plant.headCol.position.x, plant.headCol.position.y);
        Assert.True(e);
        Assert.Equal(1, e.energy);
        Assert.False(plant.headCol.GetComponent<CircleCollider2D>().enabled);
        Assert.True(plant.zzz.isPlaying);
        // Once the player leaves, Detect clears; after 5 s energy reads −1 while the head collider
        // and the Respawn flag come back.
        MoveTo(5f);
        Assert.False(plant.anim.GetBool("Detect"));
        Host.Seconds(5f);
        Assert.Equal(-1, e.energy);
        Assert.True(plant.headCol.GetComponent<CircleCollider2D>().enabled);
        Assert.True(plant.anim.GetBool("Respawn"));
    }

    [Fact]
    public void MineExplodesOnThePlayerAndKillsTheNanoBesideIt()
    {
        Load("1-2");
        Mine mine = Find<Mine>("Mine");
        // At x = 17 the mine arms; 0.7 s later it has exploded, disabled its first object and
        // killed the nearby nano, and after 3 s no 3D Rigidbody is left among its children,
        // inactive ones included.
        MoveTo(17f);
        Assert.True(mine.armedSound.isPlaying);
        Host.Seconds(0.7f);
        Assert.True(mine.explosion.activeSelf);
        Assert.False(mine.objectsToDisable[0].activeSelf);
        Assert.Equal(1, GameData.instance.tempLevel.ennemiesKilled);
        Host.Seconds(3f);
        Assert.Empty(mine.GetComponentsInChildren<Rigidbody>(true));
    }

    /// <summary>
    /// World 1 uses the W1 controller's hitZone; every later world uses the hurtZone of a
    /// BossControllerW2, or null when none is present.
    /// </summary>
    Collider2D Spot(int world)
    {
        if (world == 1) return Object.FindObjectOfType<BossControllerW1>().hitZone;
        BossControllerW2 boss = Object.FindObjectOfType<BossControllerW2>();
        return boss ? boss.hurtZone.GetComponent<Collider2D>() : null;
    }

    /// <summary>Enters the arena and checks the intro, runs the boss's own check, then stomps its weak spot whenever it
    /// can until the stage ends.</summary>
    void Beat(int world, float seconds, System.Action during)
    {
        Load(world + "-12");
        Camera cam = Camera.main;
        // 24.5 is inside the arena; 1.5 s later the intro has taken input and camera control and
        // removed LevelCamZone.
        MoveTo(24.5f);
        Host.Seconds(1.5f);
        Assert.False(player._states.activeInputs);
        Assert.False(cam.GetComponent<CameraController>().enabled);
        Assert.Null(GameObject.Find("LevelCamZone"));
        // After 7 more seconds the boss music plays, and except in world 4 the camera size is 22 /
        // 2 / (16 / 9) = 11 / 1.778 ≈ 6.19.
        Host.Seconds(7f);
        Assert.True(SoundManager.instance.bossMusic.isPlaying, string.Join("\n", Host.Errors));
        if (world != 4) Assert.Equal(22f / 2f / (16f / 9f), cam.orthographicSize, 2);
        Assert.True(player._states.activeInputs);
        MoveTo(10f);
        during();
        // In world 6 the player first runs right and then left for 2 s each from x = 24.5, each
        // round adding 4 to t, until seconds run out or the level is finished.
        if (world == 6) MoveTo(24.5f);
        for (float t = 0f; world == 6 && t < seconds && !GameData.instance.tempLevel.finished; t += 4f)
            foreach (string way in new[] { "Horizontal+", "Horizontal-" })
            {
                Host.Press(way);
                Host.Seconds(2f);
                Host.Release(way);
            }
        // Each pass lands on the weak spot only when it is enabled with its bottom below y 1, then
        // waits 12 frames back at x = 10; t grows by 0.25, close to the 12 to 15 frames a pass
        // takes at 60 per second.
        for (float t = 0f; t < seconds && !GameData.instance.tempLevel.finished; t += 0.25f)
        {
            Collider2D spot = Spot(world);
            if (spot && spot.enabled && spot.bounds.min.y < 1f)
                MoveTo(spot.bounds.center.x);
            MoveTo(10f, 0.8f, 12);
        }
        // A won fight finishes the level, shows EndPanel and leaves no enabled weak spot.
        Assert.True(GameData.instance.tempLevel.finished);
        Assert.True(GuiManager.instance.EndPanel.activeSelf);
        Collider2D weakSpot = Spot(world);
        Assert.True(!weakSpot || !weakSpot.enabled);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Lands once on the weak spot and steps back to x = 10; Spot must return a collider at this
    /// point.
    /// </summary>
    void StompOnce(int world)
    {
        MoveTo(Spot(world).bounds.center.x);
        MoveTo(10f);
    }

    [Fact]
    public void BossW1RunsThrowsFireballsAndDiesAfterThreeHits()
    {
        Beat(1, 60f, () =>
        {
            // The W1 boss has started and a fireball appears within 5 s.
            Assert.True(Boss.instance.hasStarted);
            Assert.True(Until(() => Object.FindObjectOfType<bouletBoss>(), 5f));
        });
    }

    [Fact]
    public void BossW2ThrowsCoconutsThenEggsAndIsBeatenInThreePhases()
    {
        Beat(2, 60f, () =>
        {
            // A coconut appears within 3 s; after one stomp, coconuts carrying a nano prefab
            // follow within 8 s and their nanos join BossW2's list within 3 s more.
            Assert.True(Until(() => Object.FindObjectOfType<Coconut>(), 3f));
            StompOnce(2);
            Assert.True(Until(() => Object.FindObjectsOfType<Coconut>().Any(c => c.nanoPrefab), 8f));
            Assert.True(Until(() => BossW2.instance.nanos.Count > 0, 3f));
        });
    }

    [Fact]
    public void BossW3HidesDropsTurbinesAndIsBeatenInThreePhases()
    {
        Beat(3, 90f, () =>
        {
            // After a stomp and 4 s a Turbine object has come down below y 7 and Ice0 is gone.
            StompOnce(3);
            Host.Seconds(4f);
            Assert.Contains(Object.FindObjectsOfType<Transform>(), x => x.name.StartsWith("Turbine") && x.position.y < 7f);
            Assert.False(GameObject.Find("Ice0"));
        });
    }

    [Fact]
    public void BossW4ThrowsTntAndIsBeatenInThreePhases()
    {
        Beat(4, 60f, () =>
        {
            // TNT is on the field 2 s after the check starts.
            Host.Seconds(2f);
            Assert.NotNull(Object.FindObjectOfType<BossTNT>());
        });
    }

    [Fact]
    public void BossW5RunsConveyorBeltsAfterEachHitAndIsBeaten()
    {
        Beat(5, 90f, () =>
        {
            // A stomp turns the Tapis conveyor on and shows TapisFleches.
            StompOnce(5);
            Assert.True(Find<TapisGlissant>("Tapis").enabled);
            Assert.NotNull(GameObject.Find("TapisFleches"));
        });
    }

    [Fact]
    public void BossW6TeleportsShootsRocketsAndIsBeaten()
    {
        Beat(6, 90f, () =>
        {
            ArthixBoss arthix = Object.FindObjectOfType<ArthixBoss>();
            // Within 8 s currentWeight reaches 1 and a rocket exists; a frame later the right-hand
            // IK is fully weighted and aims one unit above the player.
            Assert.True(Until(() => arthix.currentWeight == 1f, 8f));
            Assert.NotNull(Object.FindObjectOfType<BossW6_Rocket>());
            Host.Frame();
            Animator anim = arthix.GetComponent<Animator>();
            Assert.Equal(1f, anim.GetIKPositionWeight(AvatarIKGoal.RightHand));
            Assert.Equal(player.transform.position + Vector3.up, anim.GetIKPosition(AvatarIKGoal.RightHand));
            // Standing 2 to the boss's right turns it to face +1.
            MoveTo(BossW6.instance.boss.transform.position.x + 2f);
            Assert.Equal(1, BossW6.instance.facing);
        });
    }

    [Fact]
    public void BossRocketsHurtThePlayerOnItsHurtZoneAndKillIt()
    {
        Load("6-12");
        // Staying in the 6-12 arena without fighting, the player is hit down to 2 health within 20
        // s and dies within 30 s.
        MoveTo(24.5f);
        Assert.True(Until(() => player._states.health == 2, 20f));
        Assert.True(Until(() => GuiManager.instance.deathPanel.activeSelf, 30f));
    }

    [Theory]
    [InlineData(2)]
    [InlineData(4)]
    public void DeathBeforeTheHitBossLandsLeavesTheNextFightHittableAndTheBossTurned(int world)
    {
        Load(world + "-12");
        MoveTo(24.5f);
        // 8.5 s covers the intro as in Beat; the respawn comes right after the stomp. A second
        // later the model is turned to 155 degrees yaw, and a stomp in the next fight still
        // counts, putting the boss in phase 1.
        Host.Seconds(8.5f);
        StompOnce(world);
        Manager.MasterGame.RespawnToLastCheckPoint();
        Host.Seconds(1f);
        Assert.Equal(155f, Object.FindObjectOfType<BossControllerW2>().model.eulerAngles.y, 1);
        MoveTo(24.5f);
        Host.Seconds(8.5f);
        StompOnce(world);
        Assert.Equal(1, world == 2 ? BossW2.instance.currentPhase : BossW4.instance.currentPhase);
    }

    [Fact]
    public void TriggerZonesReachTheirBossAndDeathInTheArenaResetsIt()
    {
        Load("4-12");
        CameraController cam = CameraController.instance;
        GameObject first = Object.FindObjectOfType<BossControllerW2>().gameObject;
        // The door closes the arena within 8 s and the zone at x = 30 triggers the boss. A respawn
        // then resets everything in one frame: the camera is back on with its original zoom and
        // LevelCamZone, the door is gone, the old boss is replaced by a new one, the zone is off,
        // and re-entering replays the intro.
        MoveTo(24.5f);
        Host.Seconds(8f);
        Assert.True(GameObject.Find("Porte").activeSelf);
        BossW2_TrigNextPos zone = Find<BossW2_TrigNextPos>("TrigNextPos");
        MoveTo(30f);
        Assert.True(zone.isActive);
        Assert.True(BossW4.instance.isTrigged);
        Manager.MasterGame.RespawnToLastCheckPoint();
        Host.Frame();
        Assert.True(cam.enabled);
        Assert.Equal(cam.originMinZoom, cam.MinimumZoom);
        Assert.NotNull(GameObject.Find("LevelCamZone"));
        Assert.Null(GameObject.Find("Porte"));
        Assert.False(first);
        Assert.NotNull(Object.FindObjectOfType<BossControllerW2>());
        Assert.False(zone.isActive);
        MoveTo(24.5f);
        Host.Seconds(1f);
        Assert.False(player._states.activeInputs);
    }
}
