/*
 * Runs each character power, traversal prop, hazard and pickup against the player the level
 * spawns, mostly in level 1-3. Load creates GameData, picks the character, loads the scene and
 * waits until the player can act. Put drops the player at an offset inside one kind's bay, a
 * stretch of the level located through LevelProps.At, and runs a frame. Asserts then step time and
 * read the player's states, velocity and position or the prop's own fields. Tap presses a button
 * for some frames, releases it, and runs one more frame so the release is seen.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The character powers, the level's props, hazards and pickups, each run on the player that the level spawns.</summary>
public class PropsTests : GameTest
{
    PlayerManager player;

    void Load(string character = "char_maxim", string scene = "1-3")
    {
        Scenes.Register();
        Object.Instantiate(Prefabs.GameData());
        // The character is written into the save before the scene loads, so the level spawns that
        // character's prefab.
        GameData.instance.gameSave.currentCharacter = character;
        Host.LoadScene(scene);
        player = Manager.MasterGame.player;
        Host.Seconds(1.2f);
        Assert.True(player._states.canPlay);
    }

    /// <summary>Puts the player's feet at (dx, dy) in a kind's bay.</summary>
    void Put(string kind, float dx, float dy = 0f)
    {
        // The 0.8 added to dy lifts the transform above the requested feet height; Highest
        // subtracts the same 0.8 to get back to feet height.
        player.transform.position = LevelProps.At(kind) + new Vector3(dx, dy + 0.8f, 0f);
        Host.Frame();
    }

    Vector3 Pos { get { return player.transform.position; } }
    static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
    static T InBay<T>(string kind) where T : Component
    {
        float x = LevelProps.At(kind).x;
        // Matches by x only: a bay runs from one unit before its start to LevelProps.Bay units
        // further on. FirstOrDefault gives null when nothing lies there.
        return Object.FindObjectsOfType<T>().FirstOrDefault(t => t.transform.position.x > x - 1f && t.transform.position.x < x + LevelProps.Bay - 1f);
    }
    /// <summary>
    /// Runs make inside Host.Build and returns the object it created.
    /// </summary>
    static T Build<T>(System.Func<T> make) { T t = default(T); Host.Build(() => t = make()); return t; }

    void Tap(string button, int frames = 1)
    {
        Host.Press(button);
        Host.Frames(frames);
        Host.Release(button);
        Host.Frame();
    }

    // ---- Powers ----

    [Fact]
    public void EachStoreCharacterBringsItsPowersAndTheChosenHatIntoTheLevel()
    {
        Load("char_arthix");
        // Arthix comes with Janox and Lightning but not Konx's Mecaptain. With no hat equipped,
        // the hat container is empty.
        Assert.Equal("char_arthix(Clone)", player.name);
        Assert.NotNull(player.GetComponent<Janox>());
        Assert.NotNull(player.GetComponentInChildren<Lightning>());
        Assert.Null(player.GetComponent<Mecaptain>());
        Assert.Empty(player.GetComponent<PlayerHat>().hatContainer.Cast<Transform>());

        // Equipping shows the hat at once, and after reloading 1-3 the newly spawned player wears
        // it too.
        StoreManager.instance.EquipHat("hat_viking");
        Assert.Equal("hat_viking(Clone)", player.GetComponent<PlayerHat>().hatContainer.GetChild(0).name);
        Host.LoadScene("1-3");
        player = Manager.MasterGame.player;
        Host.Frame();
        Assert.Equal("hat_viking(Clone)", player.GetComponent<PlayerHat>().hatContainer.GetChild(0).name);
    }

    [Fact]
    public void MaximsDoubleJumpShowsItsIconWhileTheAirJumpIsLeft()
    {
        Load();
        Image icon = GuiManager.instance.iconJump;
        // While the air jump is still available, the icon shows alternateJumpIcon. Once both jumps
        // are used, it returns to defaultJumpSprite.
        Sprite extra = player.GetComponent<PlayerInfo>().alternateJumpIcon;
        Tap("Jump");
        Host.Frames(8);
        Assert.Equal(1, player._states.currentJumpNb);
        Assert.Same(extra, icon.sprite);
        float y = Pos.y;
        Tap("Jump");
        Host.Frames(8);
        Assert.True(Pos.y > y + 1f);
        Assert.Equal(2, player._states.currentJumpNb);
        Assert.Same(GuiManager.instance.defaultJumpSprite, icon.sprite);
        // After 30 more frames a third tap gives no lift and the velocity stays downward, so only
        // two jumps are allowed.
        Host.Frames(30);
        Tap("Jump");
        Assert.True(player._velocity.y < 0f);
    }

    [Fact]
    public void KonxsSwingStrikesTheEnemyOnTheSideHeFaces()
    {
        Load("char_konx");
        Mecaptain m = player.GetComponent<Mecaptain>();
        // Enemies are placed 1.6 units on either side and 0.8 lower, which puts them at the
        // player's feet height.
        enemy foe = Build(() => LevelProps.Enemy(Pos + new Vector3(1.6f, -0.8f, 0f)));
        enemy behind = Build(() => LevelProps.Enemy(Pos + new Vector3(-1.6f, -0.8f, 0f)));
        Host.Frame();
        Tap("Fire");
        Host.Frames(3);
        // The hit lands partway through the swing: the enemy in front survives 3 frames but is
        // gone by 13, while the one behind is untouched.
        Assert.True(foe);
        Host.Frames(10);
        Assert.False(foe);
        Assert.True(behind);
        Assert.Equal(1, GameData.instance.tempLevel.ennemiesKilled);
        // The kill is counted in tempLevel and the hit particle plays. Half a second later the
        // weapon is inactive again.
        Assert.True(m.OnHitParticle.isPlaying);
        Host.Seconds(0.5f);
        Assert.False(player.anim.GetComponent<AttackEvents>().weaponActive);
    }

    [Fact]
    public void KonxGlidesWithJumpHeldAfterItWasReleasedAndStopsSpinningWhenLetGo()
    {
        Load("char_konx");
        Mecaptain m = player.GetComponent<Mecaptain>();
        // Holding jump from the start does not glide. Gliding starts only when jump is pressed
        // again in the air after being released.
        Host.Press("Jump");
        Host.Frames(15);
        Assert.False(player._states.isInHelicopterMode);
        Host.Release("Jump");
        Host.Frames(20);
        Host.Press("Jump");
        Host.Frames(60);
        Assert.True(player._states.isInHelicopterMode);
        Assert.Same(player.GetComponent<PlayerInfo>().alternateJumpIcon, GuiManager.instance.iconJump.sprite);
        // While gliding, the vertical speed equals overrideGravity and the model turns every
        // frame. Letting go ends the glide within two frames and sets the model back to a local y
        // of 90.
        Assert.Equal(m.overrideGravity, player._velocity.y, 0.05f);
        float y = player.model.eulerAngles.y;
        Host.Frame();
        Assert.NotEqual(y, player.model.eulerAngles.y, 1);
        Host.Release("Jump");
        Host.Frames(2);
        Assert.False(player._states.isInHelicopterMode);
        Assert.Equal(90f, player.model.localEulerAngles.y, 0.05f);
    }

    [Fact]
    public void ArthixDashesOnceInTheAirUntilGroundAndIsCancelledByAWallOrAHurt()
    {
        Load("char_arthix");
        // The dash is taken in the air ten frames after a jump. Within 20 frames it covers about 6
        // units at a steady height, and a second Fire before landing starts nothing.
        Tap("Jump");
        Host.Frames(10);
        float x = Pos.x, y = Pos.y;
        Tap("Fire");
        Assert.True(player._states.isJumpDashing);
        Host.Frames(20);
        Assert.False(player._states.isJumpDashing);
        Assert.Equal(x + 6f, Pos.x, 0.5f);
        Assert.Equal(y, Pos.y, 0.5f);
        Tap("Fire");
        Assert.False(player._states.isJumpDashing);

        // After landing the dash works again. A hurt right after starting it cancels it, costs one
        // health and keeps the travel under 3 units.
        Host.Seconds(1.5f);
        Assert.True(player._states.grounded);
        x = Pos.x;
        Tap("Fire");
        player.Hurt();
        Host.Frames(20);
        Assert.False(player._states.isJumpDashing);
        Assert.Equal(2, player._states.health);
        Assert.True(Pos.x < x + 3f);

        // Dashing from one unit before the dart statue's bay stops the player at the bay's x plus
        // 1.1.
        Put("StatueFlechette", -1f);
        Host.Seconds(2f);
        Tap("Fire");
        Host.Frames(10);
        Assert.False(player._states.isJumpDashing);
        Assert.Equal(LevelProps.At("StatueFlechette").x + 1.1f, Pos.x, 0.05f);
    }

    [Fact]
    public void OnlyALivingPlayerHitsAWeakSpot()
    {
        Load();
        enemy foe = Build(() => LevelProps.Enemy(Pos + new Vector3(6f, -0.8f, 0f)));
        // kill(false, 300f) kills the player. A dead player placed on the weak spot leaves the
        // enemy alive, while the same contact after RespawnToLastCheckPoint destroys it.
        Manager.MasterGame.kill(false, 300f);
        player.transform.position = foe.GetComponentInChildren<HurtEnnemy>().transform.position;
        Host.Frames(3);
        Assert.True(foe);
        Manager.MasterGame.RespawnToLastCheckPoint();
        Host.Frames(3);
        player.transform.position = foe.GetComponentInChildren<HurtEnnemy>().transform.position;
        Host.Frames(3);
        Assert.False(foe);
    }

    [Fact]
    public void MaximGunShootsAtItsRateHurtsTheEnemyAndEmptiesThePowerGauge()
    {
        Load();
        MaximGun gun = player.GetComponentInChildren<MaximGun>();
        // The enemy is built with 2 energy. One Fire spawns one projectile and leaves the gauge at
        // 0.9; a second tap straight after spawns nothing.
        enemy foe = Build(() => LevelProps.Enemy(Pos + new Vector3(6f, -0.8f, 0f), 2));
        Tap("Fire");
        Assert.Single(Object.FindObjectsOfType<MaximGunProjectile>());
        Assert.Equal(0.9f, GuiManager.instance.pouvoirLoaderInt.fillAmount, 0.001f);
        Tap("Fire");
        Assert.Single(Object.FindObjectsOfType<MaximGunProjectile>());
        Host.Seconds(0.5f);
        Assert.Empty(Object.FindObjectsOfType<MaximGunProjectile>());
        // The first shot costs one energy and the third tap's shot kills. Only two shots were
        // fired, matching 8 left in currentAmmo and a gauge of 0.8.
        Assert.Equal(1, foe.energy);
        Tap("Fire");
        Host.Seconds(0.5f);
        Assert.False(foe);
        Assert.Equal(8f, gun.currentAmmo);
        Assert.Equal(0.8f, GuiManager.instance.pouvoirLoaderInt.fillAmount, 0.001f);
    }

    [Fact]
    public void ArthixsLightningStrikesTheWeakSpotsInItsRadiusOnly()
    {
        Load("char_arthix");
        // Near the vine bay, an enemy 3 units ahead is struck within half a second and one 12
        // units ahead is not, so the reach lies between the two. The first bolt ends at the near
        // enemy.
        Put("Liane", -4f);
        enemy near = Build(() => LevelProps.Enemy(Pos + new Vector3(3f, -0.8f, 0f)));
        enemy far = Build(() => LevelProps.Enemy(Pos + new Vector3(12f, -0.8f, 0f)));
        Host.Seconds(0.5f);
        Assert.False(near);
        Assert.True(far);
        Lightning l = player.GetComponentInChildren<Lightning>();
        Assert.True(l.lightnings[0].gameObject.activeSelf);
        Assert.Equal(Pos.x + 3f, l.lightnings[0].Destination.transform.position.x, 0.5f);
    }

    // ---- Traversal ----

    [Fact]
    public void VineCatchesThePlayerInTheAirSlidesDownAndIsLeftWithAJump()
    {
        Load();
        Liane liane = Find<Liane>();
        // Dropped 10.5 units above the spot 4 into the vine bay, the player is caught within 20
        // frames and parented to the vine's dummy.
        Put("Liane", 4f, 10.5f);
        Host.Frames(20);
        Assert.True(player._states.onLiane);
        Assert.Same(liane.dummy, player.transform.parent);
        float pos = liane.DummyPos, y = Pos.y;
        // Holding down moves the dummy along the vine, raising DummyPos and lowering the player by
        // more than a unit.
        Host.SetAxis("Vertical", -1f);
        Host.Frames(30);
        Host.SetAxis("Vertical", 0f);
        Assert.True(liane.DummyPos > pos);
        Assert.True(Pos.y < y - 1f);
        Tap("Jump");
        Assert.False(player._states.onLiane);
        Assert.Null(player.transform.parent);
        // A jump unparents the player and sends them upward.
        Assert.True(player._velocity.y > 0f);
    }

    [Fact]
    public void GymBarSwingsThePlayerUntilAJumpLetsGo()
    {
        Load();
        BarreGym bar = Find<BarreGym>();
        // Once caught, the player is a child of the bar's pivot. After 30 frames the swing has
        // moved currentAngle away from zero.
        Put("BarreGym", 4f, 5.5f);
        Host.Frames(10);
        Assert.True(player._states.onBarreGym);
        Assert.Same(bar.pivot, player.transform.parent);
        Host.Frames(30);
        Assert.NotEqual(0f, bar.currentAngle);
        Tap("Jump");
        Assert.False(player._states.onBarreGym);
        Assert.Null(player.transform.parent);
        Assert.True(player._velocity.y > 0f);
    }

    /// <summary>
    /// Steps seconds times 60 frames and returns the highest feet height reached, removing the 0.8
    /// that Put adds.
    /// </summary>
    float Highest(float seconds)
    {
        float top = float.MinValue;
        for (int i = 0; i < seconds * 60; i++)
        {
            Host.Frame();
            top = Mathf.Max(top, Pos.y - 0.8f);
        }
        return top;
    }

    [Fact]
    public void JumpPadBouncesSmallOrBigWhenJumpIsHeld()
    {
        Load();
        // A drop of 2 onto the pad, left to settle for 0.4 s, bounces the feet to between 0.6 and
        // 1.2. Dropping from 4 with jump held sends them above 5.
        Put("JumpPlatform", 4f, 2f);
        Host.Seconds(0.4f);
        Assert.InRange(Highest(1f), 0.6f, 1.2f);
        Put("JumpPlatform", 4f, 4f);
        Host.Press("Jump");
        Assert.True(Highest(1.5f) > 5f);
    }

    [Fact]
    public void ConveyorCarriesThePlayerStandingOnItAndPushesOffItsEnd()
    {
        Load();
        // Without any input, the conveyor carries the player about 2 units in half a second. After
        // two seconds they are past the bay's x plus 7.4 and standing on ground.
        Put("TapisGlissant", 2f, 0.5f);
        float x = Pos.x;
        Host.Seconds(0.5f);
        Assert.Equal(x + 2f, Pos.x, 0.5f);
        Host.Seconds(1.5f);
        Assert.True(Pos.x > LevelProps.At("TapisGlissant").x + 7.4f);
        Assert.True(player._states.grounded);
    }

    [Fact]
    public void CloudFadesUnderThePlayerLetsThemFallAndComesBack()
    {
        Load();
        bounceCloud cloud = Find<bounceCloud>();
        SpriteRenderer sprite = cloud.GetComponentInChildren<SpriteRenderer>();
        // The feet settle at 3.25 on the cloud, which starts fading. By 1.5 s its layer is 0 and
        // the player falls to 0; by 4 s it is back on oneWayCollider and fully opaque.
        Put("bounceCloud", 4f, 3.5f);
        Host.Seconds(0.5f);
        Assert.Equal(3.25f, Pos.y - 0.8f, 0.05f);
        Assert.True(sprite.color.a < 1f);
        Host.Seconds(1f);
        Assert.Equal(0, cloud.gameObject.layer);
        Host.Seconds(1f);
        Assert.Equal(0f, Pos.y - 0.8f, 0.05f);
        Host.Seconds(1.5f);
        Assert.Equal(LayerMask.NameToLayer("oneWayCollider"), cloud.gameObject.layer);
        Assert.Equal(1f, sprite.color.a);
    }

    [Fact]
    public void CloudLeftBeforeItFadesOutComesBackAndStays()
    {
        Load();
        Put("bounceCloud", 4f, 3.5f);
        Host.Seconds(0.3f);
        // Stepping off after 0.3 seconds, before the fade completes, lets the cloud recover fully
        // and keep its collision layer.
        Put("bounceCloud", -4f);
        Host.Seconds(1.5f);
        bounceCloud cloud = Find<bounceCloud>();
        Assert.Equal(1f, cloud.GetComponentInChildren<SpriteRenderer>().color.a);
        Assert.Equal(LayerMask.NameToLayer("oneWayCollider"), cloud.gameObject.layer);
    }

    [Fact]
    public void SwitchStartsThePlatformWhichCarriesThePlayerStandingOnIt()
    {
        Load();
        Plateforme mover = Find<Plateforme>();
        Transform platform = mover.plateforme.transform;
        Vector3 start = platform.position;
        // The platform stays put until the player passes the switch at -2. Standing on it then
        // parents the player to the platform.
        Host.Seconds(1f);
        Assert.Equal(start, platform.position);
        Put("Plateforme", -2f);
        Put("Plateforme", 4f, 1.25f);
        Host.Frames(2);
        Assert.Same(platform, player.transform.parent);
        Host.Seconds(2f);
        // The platform moves the player along with it, and a jump ends the parenting.
        Assert.True(platform.position.x > start.x + 2f);
        Assert.Equal(platform.position.x, Pos.x, 0.5f);
        Tap("Jump");
        Host.Seconds(0.3f);
        Assert.Null(player.transform.parent);
    }

    [Fact]
    public void RailLaysItsColliderAlongTheSplineAndItsDummyFollowsIt()
    {
        Load();
        Rail rail = Find<Rail>();
        // The collider runs from the rail's origin to beyond x 10 with more than ten points, and a
        // loft is built.
        Vector2[] points = rail.col.points;
        Assert.True(points.Length > 10);
        Assert.Equal(Vector2.zero, points[0]);
        Assert.True(points[points.Length - 1].x > 10f);
        Assert.NotNull(rail.loft);
        FerrPathFollow follow = Find<FerrPathFollow>();
        // The follower's path is 14 long, and its dummy is parented to the follower.
        Assert.Equal(14f, follow.info.TotalLength, 0.01f);
        Assert.Same(follow.transform, follow.dummy.parent);
        Put("Rail", 6f, 4f);
        Host.Seconds(1f);
        // After landing on the rail, the player stands on its collider and rail.dummySpeed is
        // about 5.
        Assert.Same(rail.col, player._controller.standingOn);
        Assert.Equal(5f, rail.dummySpeed.magnitude, 0.5f);

        // A copy made without railLoftPrefab, from a rail whose loft is parented under it, still
        // has a loft and the same number of collider points.
        rail.railLoftPrefab = null;
        rail.loft.transform.SetParent(rail.transform);
        Rail copy = Object.Instantiate(rail);
        Assert.True(copy.loft);
        Assert.Equal(points.Length, copy.col.points.Length);
    }

    [Fact]
    public void OneWayPlatformLetsTheJumpThroughAndHoldsTheLanding()
    {
        Load();
        // A jump from below passes through and lands on top at feet height 3.25, standing on a
        // oneWayCollider.
        Put("OneWay", 4f);
        Tap("Jump");
        Host.Seconds(1.5f);
        Assert.True(player._states.grounded);
        Assert.Equal(3.25f, Pos.y - 0.8f, 0.05f);
        Assert.NotNull(player._controller.standingOn.GetComponent<oneWayCollider>());
    }

    // ---- Hazards ----

    static void Click(string name) { Object.FindObjectsOfType<Button>().First(b => b.name == name).onClick.Invoke(); Host.Frames(3); }

    [Fact]
    public void StompCrushesThePlayerBetweenItsClosingZones()
    {
        Load();
        // Standing in the stomp bay is survived for half a second but not for 1.5 seconds, once
        // the zones have closed.
        Put("Stomp", 4f);
        Host.Seconds(0.5f);
        Assert.False(player._states.isDead);
        Host.Seconds(1f);
        Assert.True(player._states.isDead);
    }

    [Fact]
    public void LaserHurtsOnlyWhileItsBeamIsOn()
    {
        Load();
        Laser laser = Find<Laser>();
        LineRenderer beam = laser.GetComponentInChildren<LineRenderer>();
        // The beam is off for the first half second, comes on within 1.1 seconds and costs one
        // health, then is off again a second later.
        Put("Laser", 4f);
        Host.Seconds(0.5f);
        Assert.Equal(3, player._states.health);
        Assert.False(beam.enabled);
        Host.Seconds(0.6f);
        Assert.Equal(2, player._states.health);
        Assert.True(beam.enabled);
        Host.Seconds(1f);
        Assert.False(beam.enabled);
    }

    [Fact]
    public void LavaRisesOnceTheGameStartsAndGoesBackToTheCheckPointOnRespawn()
    {
        Load();
        Transform lava = Find<MovingLava>().transform;
        // A lava height above the bay's y minus 12 shows it has already risen by the time the
        // player can act.
        float start = LevelProps.At("MovingLava").y - 12f;
        Assert.True(lava.position.y > start);
        // Stepping to -2 in the bay fixes the lava height that respawn later returns to. The lava
        // then rises 1 unit in 2 seconds.
        Put("MovingLava", -2f);
        Host.Frame();
        float saved = lava.position.y;
        Host.Seconds(2f);
        Assert.Equal(saved + 1f, lava.position.y, 0.1f);
        // Putting the feet at the lava's height kills at once, after which the lava stops.
        // Respawning returns both the lava and the player, at the bay's x minus 2, to the saved
        // state.
        Put("MovingLava", 4f, lava.position.y);
        Assert.True(player._states.isDead);
        Host.Seconds(1.5f);
        float stopped = lava.position.y;
        Host.Seconds(0.5f);
        Assert.Equal(stopped, lava.position.y);
        Click("RespawnButton");
        Assert.False(player._states.isDead);
        Assert.Equal(saved, lava.position.y, 0.05f);
        Assert.Equal(LevelProps.At("MovingLava").x - 2f, Pos.x, 0.1f);
    }

    [Fact]
    public void BoulderFallsOnThePlayerAndIsPutBackWholeOnRespawn()
    {
        Load();
        RollingStone stone = Find<RollingStone>();
        Vector3 start = stone.transform.position;
        // Passing -2 and then 4 releases the boulder: its body stops being kinematic and it kills
        // within 1.5 seconds. Respawning puts it back at its start, kinematic with deathCol off,
        // and it stays there.
        Put("RocherRoulant", -2f);
        Put("RocherRoulant", 4f);
        Assert.False(stone.GetComponent<Rigidbody2D>().isKinematic);
        Host.Seconds(1.5f);
        Assert.True(player._states.isDead);
        Click("RespawnButton");
        Assert.False(player._states.isDead);
        Assert.Equal(start, stone.transform.position);
        Assert.True(stone.GetComponent<Rigidbody2D>().isKinematic);
        Assert.False(stone.deathCol.enabled);
        Host.Seconds(3f);
        Assert.True(stone);
        Assert.Equal(start, stone.transform.position);
    }

    [Fact]
    public void RockFallAndStoneBridgeDropWhenThePlayerComes()
    {
        Load();
        Eboulement fall = Find<Eboulement>();
        // Entering the rock fall disables its trigger at once. 1.5 s later the player has lost one
        // health, and every rock has a Rigidbody2D on layer 0.
        Put("Eboulement", 4f);
        Assert.False(fall.GetComponent<BoxCollider2D>().enabled);
        Host.Seconds(1.5f);
        Assert.Equal(2, player._states.health);
        foreach (Transform rock in fall.transform)
        {
            Assert.NotNull(rock.GetComponent<Rigidbody2D>());
            Assert.Equal(0, rock.gameObject.layer);
        }

        Pont_pierre bridge = Find<Pont_pierre>();
        // The bridge drops its stones one by one. After 3 frames the first has a body and the
        // third has none; 0.6 s later the third falls with gravityScale 2 and the first is below
        // -0.5.
        Put("Pont_pierre", 6f);
        Host.Frames(3);
        Assert.NotNull(bridge.Pierres[0].GetComponent<Rigidbody2D>());
        Assert.Null(bridge.Pierres[2].GetComponent<Rigidbody2D>());
        Host.Seconds(0.6f);
        Assert.Equal(2f, bridge.Pierres[2].GetComponent<Rigidbody2D>().gravityScale);
        Assert.True(bridge.Pierres[0].transform.position.y < -0.5f);
    }

    [Fact]
    public void StalactiteShakesFallsOnThePlayerAndBreaksOnTheGround()
    {
        Load();
        Stalactite stalactite = Find<Stalactite>();
        // The stalactite still hangs kinematic 0.3 s after the player arrives. Within 2.5 s more
        // it has fallen, hurt the player once and been destroyed, leaving a dust particle system.
        Put("Stalactite", 4f);
        Host.Seconds(0.3f);
        Assert.True(stalactite.stal.GetComponent<Rigidbody2D>().isKinematic);
        Host.Seconds(2.5f);
        Assert.False(stalactite);
        Assert.Equal(2, player._states.health);
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "StalactiteDust(Clone)");
    }

    [Fact]
    public void MineRollerSpinsAtItsOwnPaceWhileThePlayerStaysOnTheStillLog()
    {
        Load();
        Transform roller = Find<Rouleaux_Mine>().transform;
        Put("Rouleaux_Mine", 4f, 1.6f);
        Host.Frames(9);
        float z = roller.eulerAngles.z;
        Host.Frame();
        // One frame turns the roller between 5 and 13 degrees. Adding 360 before the modulo keeps
        // the difference right when the angle passes through 0. Meanwhile the player stays
        // grounded above 2.2 on the log.
        Assert.InRange((roller.eulerAngles.z - z + 360f) % 360f, 5f, 13f);
        Host.Seconds(1f);
        Assert.True(player._states.grounded && Pos.y > 2.2f);
    }

    [Fact]
    public void CanonBallHitsThePlayerExplodesAndIsReused()
    {
        Load();
        // 0.9 s after the player arrives 8 units into the bay, a ball is flying at 15 along x.
        // Within 0.4 s it hits, costs one health and is deactivated with an explosion. 1.7 s later
        // the same object is in the bay again.
        Put("Canon", 8f);
        Host.Seconds(0.9f);
        boulet ball = InBay<boulet>("Canon");
        Assert.Equal(15f, ball.GetComponent<Rigidbody2D>().velocity.x, 0.01f);
        Host.Seconds(0.4f);
        Assert.Equal(2, player._states.health);
        Assert.False(ball.gameObject.activeSelf);
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "BouletExplosion(Clone)");
        Host.Seconds(1.7f);
        Assert.Same(ball, InBay<boulet>("Canon"));
    }

    [Fact]
    public void AReusedCanonBallThatHitsNothingExplodesAfterFourSeconds()
    {
        Load();
        Canon canon = Find<Canon>();
        // With the muzzle pointed up and the canon switched off after one second, the fired ball
        // hits nothing and must be inactive four seconds later.
        canon.origin.localEulerAngles = new Vector3(-90f, 0f, 0f);
        Host.Seconds(1f);
        canon.isActive = false;
        boulet ball = InBay<boulet>("Canon");
        Assert.True(ball.transform.position.y > 2f);
        Host.Seconds(4f);
        Assert.False(ball.gameObject.activeSelf);
    }

    [Fact]
    public void SabordFiresWhileThePlayerIsNear()
    {
        Load();
        Sabord sabord = Find<Sabord>();
        Put("Sabord", 4f);
        // Within 4.8 s of the player coming near, the port has hit once with a SabordBall moving
        // at -10 along x. That ball is gone 4.1 s later.
        Host.Seconds(4.8f);
        Assert.Equal(2, player._states.health);
        Rigidbody shot = Object.FindObjectsOfType<Rigidbody>().Single(r => r.name == "SabordBall(Clone)");
        Assert.Equal(-10f, shot.velocity.x, 0.01f);
        Host.Seconds(4.1f);
        Assert.False(shot);
    }

    [Fact]
    public void PopCanonFiresFastWhenUprightAndOneSlowBallWhenTilted()
    {
        Load();
        popBoulet pop = Find<popBoulet>();
        Host.Seconds(1f);
        Rigidbody2D fast = InBay<boulet>("popBoulet").GetComponent<Rigidbody2D>();
        // Upright, the pop canon's ball moves at 20 along x. Tilted by 45 degrees, a new ball
        // leaves at speed 3 with an upward component.
        Assert.Equal(20f, fast.velocity.x, 0.01f);
        pop.transform.localRotation = Quaternion.Euler(0f, 0f, 45f);
        Host.Frames(3);
        Rigidbody2D slow = Object.FindObjectsOfType<boulet>().Select(b => b.GetComponent<Rigidbody2D>()).Single(b => b != fast && b.transform.position.x > pop.transform.position.x - 1f);
        Assert.Equal(3f, slow.velocity.magnitude, 0.01f);
        Assert.True(slow.velocity.y > 0f);
    }

    [Fact]
    public void CartSetsOffTheSnowballThatBurstsOnThePlayer()
    {
        Load();
        // No snowball exists 1.2 s in. 1.5 s later one has hit the player and burst, leaving at
        // least 50 particles in Snow.
        Put("SpawnOnTrig", 10f);
        Host.Seconds(1.2f);
        Assert.Null(Find<BouleDeNeige>());
        Host.Seconds(1.5f);
        Assert.Equal(2, player._states.health);
        Assert.Null(Find<BouleDeNeige>());
        Assert.True(Object.FindObjectsOfType<ParticleSystem>().Single(p => p.name == "Snow").particleCount >= 50);
    }

    [Fact]
    public void DartStatueShootsOncePerRateDartsStickAsPlatformsThenGo()
    {
        Load();
        // 3.5 s at the statue yields exactly two darts. The first is stuck still, with its stand
        // element on oneWayCollider. 4 s after the player leaves, all darts are gone and health is
        // untouched.
        Put("StatueFlechette", 12f, 3f);
        Host.Seconds(3.5f);
        Flechette[] darts = Object.FindObjectsOfType<Flechette>();
        Assert.Equal(2, darts.Length);
        Flechette first = darts.OrderBy(d => d.transform.position.x).First();
        Assert.Equal(LayerMask.NameToLayer("oneWayCollider"), first.standElement.layer);
        Assert.Equal(Vector2.zero, first.GetComponent<Rigidbody2D>().velocity);
        Put("StatueFlechette", -5f);
        Host.Seconds(4f);
        Assert.Empty(Object.FindObjectsOfType<Flechette>());
        Assert.Equal(3, player._states.health);
    }

    // ---- Pickups and areas ----

    [Fact]
    public void GemAndCoinAreCountedAndLeaveTheirSpark()
    {
        // Level 1-1 supplies these pickups; placing the player on each one collects it within one
        // frame.
        Load("char_maxim", "1-1");
        PartGem gem = Find<PartGem>();
        PartCoin coin = Find<PartCoin>();
        player.transform.position = gem.transform.position;
        Host.Frame();
        player.transform.position = coin.transform.position;
        Host.Frame();
        Assert.Equal(1, GameData.instance.tempLevel.collectedGems);
        Assert.Equal(1, GameData.instance.tempLevel.collectedCoins);
        Assert.False(gem.gameObject.activeSelf);
        Assert.False(coin.gameObject.activeSelf);
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "GemSpark(Clone)");
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "CoinSpark(Clone)");
    }

    [Fact]
    public void BigCoinLightsItsHudSlot()
    {
        Load("char_maxim", "1-1");
        bigCoinGui slot = GuiManager.instance.bigCoin1.GetComponent<bigCoinGui>();
        // The first big coin slot is the manager's bigCoins[0]. Collecting the coin lights that
        // slot's image and animator, and no other slot's.
        Assert.Same(slot, Manager.MasterGame.bigCoins[0]);
        player.transform.position = Find<bigCoin>().transform.position;
        Host.Frame();
        Assert.True(GameData.instance.tempLevel.bigPiece1);
        Assert.Same(slot.imageOn, GuiManager.instance.bigCoin1.sprite);
        Assert.True(slot.GetComponent<Animator>().enabled);
        Assert.False(GuiManager.instance.bigCoin2.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void HiddenAreaFadesWhileThePlayerIsInside()
    {
        Load();
        Material wall = Find<HiddenArea>().GetComponent<Renderer>().materials[0];
        // The wall's alpha drops to 0.4 while the player is inside and returns to 1 after they
        // leave.
        Put("HiddenArea", 4f);
        Host.Seconds(0.5f);
        Assert.Equal(0.4f, wall.color.a, 0.01f);
        Put("HiddenArea", -4f);
        Host.Seconds(1f);
        Assert.Equal(1f, wall.color.a, 0.01f);
    }
}
