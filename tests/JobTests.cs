/*
 * Plays the game through text commands in xUnit tests and checks the resulting scene. GameTest's
 * constructor resets culture, time scale and random seed and loads build scene 2 before every
 * test, because the engine keeps its objects, coroutines and timed calls in static state, which is
 * also why the assembly turns off parallel runs. Tests pass newline-separated commands such as
 * mouse, press, release, tap, wait and send to Program.Run one line at a time. They then inspect
 * objects found by name, their components, and private fields read by reflection. JobTests cover
 * whole features, and RuleTests cover narrower rules such as host history length and hit counts.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a new game scene and plays it through the example's commands.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        // Interpolated floats in command strings such as $"mouse {at.x} {at.y}" print with the
        // invariant culture, so their decimal separator is always a dot.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Time.timeScale is static and some tests leave it at 0, so it is reset before each test.
        Time.timeScale = 1;
        // A fixed seed makes random draws repeat on every run, so position checks give the same
        // result each time.
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        // Build index 2 is the game scene; tests that need the menu or a video load another scene
        // themselves.
        Engine.LoadScene(2);
    }

    protected static SoulOfTheForrest Soul => SoulOfTheForrest.soulOfTheForrest;
    protected static int Scene => SceneManager.GetActiveScene().buildIndex;
    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static T Part<T>(string name) => Find(name).GetComponent<T>();

    protected static void Play(string commands)
    {
        foreach (string line in commands.Split('\n')) Program.Run(line);
    }

    /// <summary>Aims at where the object stands and holds the left button for a moment.</summary>
    protected static void Root(string name)
    {
        Vector2 at = Find(name).transform.position;
        Play($"mouse {at.x} {at.y}\npress Mouse0\nwait 0.1\nrelease Mouse0\nwait 0.5");
    }

    protected static object Field(object target, string name)
    {
        // GetField with NonPublic does not return private fields declared on base types, so the
        // loop climbs the type chain; if no type declares the name, t reaches null and the call
        // throws.
        for (Type t = target.GetType(); ; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (field != null) return field.GetValue(target);
        }
    }
}

public class JobTests : GameTest
{
    [Fact]
    public void MenuPlayLoadsTheIntroAndQuitQuits()
    {
        Engine.LoadScene(0);
        bool quit = false;
        Application.quitting += () => quit = true;
        // Quitting only raises Application.quitting, so the test goes on, and LoadGame still takes
        // it to build index 1, the intro scene.
        Play("send MainMenu QuitGame\nsend MainMenu LoadGame\nwait 0.02");
        Assert.True(quit);
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void VideosLoadTheGameOrTheMenuWhenTheyEnd()
    {
        Engine.LoadScene(1);
        // The checks at 2.9 s and 3.1 s bracket the end of the intro video, which then loads the
        // game scene.
        Play("wait 2.9");
        Assert.Equal(1, Scene);
        Play("wait 0.2");
        Assert.Equal(2, Scene);
        Engine.LoadScene(3);
        // The stub's VideoPlayer advances on unscaled time, so the closing video of scene 3 still
        // ends with the time scale at 0 and loads the menu, build index 0.
        Time.timeScale = 0;
        Play("wait 3.1");
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void EscapePausesAndResumesAndTheMenuButtonLeadsToARunningGame()
    {
        Play("tap Escape");
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Find("PauseMenu"));
        Play("tap Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Find("PauseMenu"));
        Play("tap Escape\nsend GameManager ResumeGame");
        Assert.Equal(1, Time.timeScale);
        // LoadGame passes through the intro scene, so the 3.1 s wait lets its video end; the pause
        // from before the menu must not carry over into the new game scene.
        Play("tap Escape\nsend GameManager LoadMenu\nwait 0.02\nsend MainMenu LoadGame\nwait 3.1");
        Assert.Equal(2, Scene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RootTurnsATouchedHumanIntoTheSoulsCocoon()
    {
        Vector2 at = Find("Z1Civilian3").transform.position;
        Root("Z1Civilian3");
        Assert.Null(Find("Z1Civilian3"));
        Assert.Equal("Cocoon(Clone)", Program.Host().name);
        Assert.True(Vector2.Distance(at, Program.Host().transform.position) < 0.2f);
        Assert.Equal(2 / 3f, Part<Slider>("Progress").value, 3);
        Assert.True(Part<AudioSource>("dyingScreamM").isPlaying);
        Vector2 spawned = Find("Human(Clone)").transform.position;
        // The spawner adds a Human(Clone) outside the box |x| <= 25, |y| <= 7, far from where the
        // cocoon formed.
        Assert.True(Math.Abs(spawned.x) > 25 || Math.Abs(spawned.y) > 7);
    }

    [Fact]
    public void RightClickMovesTheSoulIntoACocoonThatIsNotRecovering()
    {
        Root("Z1Civilian3");
        Play("mouse 0 0\ntap Mouse1");
        Assert.Equal("StartCocoon", Program.Host().name);
        Cocoon broken = Part<Cocoon>("Cocoon(Clone)");
        // Four hits put the new cocoon into recovery, so the right-click on it below must leave
        // the soul in StartCocoon.
        for (int i = 0; i < 4; i++) broken.TakeDamage();
        Vector2 at = broken.transform.position;
        Play($"mouse {at.x} {at.y}\ntap Mouse1");
        Assert.Equal("StartCocoon", Program.Host().name);
    }

    [Fact]
    public void SoldiersCloseInAndShootTheHostUntilItBreaksAndRecovers()
    {
        Root("Z1Civilian2");
        Part<ZoneController>("Zone2").Load();
        Transform soldier = Find("Z2Soldier").transform;
        float start = soldier.position.x;
        Play("wait 1");
        Assert.True(soldier.position.x < start - 0.5f);
        Play("wait 1.5");
        Assert.Equal(Vector2.zero, soldier.GetComponent<Rigidbody2D>().velocity);
        // The host is read once here, so sprite keeps pointing at that cocoon after the soul falls
        // back to StartCocoon.
        SpriteRenderer sprite = Program.Host().GetComponent<SpriteRenderer>();
        // Waits in 0.05 s steps, at most 200 of them (10 s), until the host's alpha leaves 1.
        for (int i = 0; i < 200 && sprite.color.a == 1; i++) Play("wait 0.05");
        Assert.True(Part<AudioSource>("shoot").isPlaying);
        Assert.Equal(0.5f, sprite.color.a);
        Assert.Equal("StartCocoon", Program.Host().name);
        Play("wait 3.1");
        Assert.Equal(1f, sprite.color.a);
    }

    [Fact]
    public void PolicemenWalkToTheSoulAndAttackUnlessCharmed()
    {
        Part<ZoneController>("Zone2").Load();
        Transform policeman = Find("Z2Policeman").transform;
        Animator animator = policeman.GetComponent<Animator>();
        Play("wait 1");
        Assert.False(animator.values["Attack"]);
        Play("wait 7");
        Assert.True(Vector2.Distance(policeman.position, Vector2.zero) < 1.5f);
        Assert.True(animator.values["Attack"]);
        Soul.charmed = true;
        Play("wait 0.1");
        Assert.False(animator.values["Attack"]);
    }

    [Fact]
    public void CiviliansWanderAroundHomeRestAndPanic()
    {
        BasicHuman civilian = Part<BasicHuman>("Z1Civilian1");
        Rigidbody2D body = civilian.GetComponent<Rigidbody2D>();
        Vector2 home = civilian.transform.position;
        bool rested = false;
        bool movedOn = false;
        // 200 steps of 0.02 s cover 4 s; each step must stay within 1.1 units of home, and at some
        // point the civilian must stop with Iddle set and then move again.
        for (int i = 0; i < 200; i++)
        {
            Play("wait 0.02");
            rested |= body.velocity.magnitude == 0 && civilian.GetComponent<Animator>().values["Iddle"];
            movedOn |= rested && body.velocity.magnitude > 0;
            Assert.True(Vector2.Distance(home, civilian.transform.position) < 1.1f);
        }
        Assert.True(movedOn);
        Assert.Contains(civilian, Spawner.spawner.GetallAi());
        Part<BasicHuman>("Z1Civilian3").Cocoon();
        Play("wait 0.1");
        Assert.Equal(2.5f, body.velocity.magnitude, 3);
        // With a blockade 0.7 units above home, none of 50 panics may pick a destination, read
        // from the private dest field, within 0.5 of it.
        Vector2 obstacle = home + new Vector2(0, 0.7f);
        Find("BasicBlocade").transform.position = obstacle;
        civilian.transform.position = home;
        for (int i = 0; i < 50; i++)
        {
            civilian.Panic(home);
            Assert.True(Vector2.Distance((Vector2)Field(civilian, "dest"), obstacle) > 0.5f);
        }
    }

    [Fact]
    public void SpawnerReplacesAHumanThatLeftTheMapOnTheOppositeEdge()
    {
        Find("Z1Civilian1").transform.position = new Vector3(-31, 0);
        // One 0.02 s step is enough: a human past the left edge at x = -31 is replaced at x = 26,
        // on the right.
        Play("wait 0.02");
        Assert.Null(Find("Z1Civilian1"));
        Assert.Equal(26, Find("Human(Clone)").transform.position.x);
    }

    [Fact]
    public void ClearedZoneOpensItsBlockadeAndTheLastZoneEndsTheGame()
    {
        // With only Z1Civilian3 cocooned, rooting the blockade leaves it standing; once
        // Z1Civilian1 and Z1Civilian2 follow, it is destroyed, Zone 2 opens and progress reaches
        // 1.
        Part<BasicHuman>("Z1Civilian3").Cocoon();
        Root("ZoneBlocade1");
        Assert.NotNull(Find("ZoneBlocade1"));
        Part<BasicHuman>("Z1Civilian1").Cocoon(false);
        Part<BasicHuman>("Z1Civilian2").Cocoon(false);
        Root("ZoneBlocade1");
        Assert.Null(Find("ZoneBlocade1"));
        Assert.NotNull(Find("Z2Soldier"));
        Assert.NotNull(Find("IconOne"));
        Assert.Equal(1, Part<Slider>("Progress").value);
        ZoneController last = Part<ZoneController>("Zone4");
        last.Load();
        foreach (HumanBase human in last.humans)
        {
            // Cocoon returns false for each hit a human survives, so each one is called until it
            // gives true.
            while (!human.Cocoon(false)) { }
        }
        Play("wait 0.02");
        Assert.Equal(3, Scene);
    }

    [Fact]
    public void ConeExplodesOnABlockadeAndDestroysIt()
    {
        Soul.UnlockAbility(1);
        Play("mouse -4 3\ntap Q");
        Assert.NotNull(Find("Cone(Clone)"));
        Assert.True(Part<Image>("CooldownOne").fillAmount < 0.1f);
        Play("wait 0.6");
        Assert.Null(Find("BasicBlocade"));
        Assert.NotNull(Find("Boom(Clone)"));
        Assert.True(Part<AudioSource>("explosion").isPlaying);
        Play("wait 1");
        Assert.Null(Find("Boom(Clone)"));
    }

    [Fact]
    public void RootEruptionCocoonsTheHumansAtTheMouse()
    {
        Soul.UnlockAbility(2);
        Vector2 at = Find("Z1Civilian2").transform.position;
        Play($"mouse {at.x} {at.y}\ntap E");
        Assert.Null(Find("Z1Civilian2"));
        Assert.Equal("Cocoon(Clone)", Program.Host().name);
        Assert.True(Part<AudioSource>("rootFromBellow").isPlaying);
        Assert.True(Part<Image>("CooldownTwo").fillAmount < 0.1f);
        Play("send RootEruption(Clone) DestroyObject\nwait 0.02");
        Assert.Null(Find("RootEruption(Clone)"));
    }

    [Fact]
    public void CharmHoldsTheSoldiersFireUntilItEnds()
    {
        Soul.UnlockAbility(3);
        Part<ZoneController>("Zone2").Load();
        Play("wait 5");
        AudioSource gunshot = Part<AudioSource>("shoot");
        Assert.True(gunshot.isPlaying);
        Play("tap R");
        gunshot.Stop();
        Play("wait 2.5");
        // 2.5 s after R the charm still holds, with no shot, particles under Z2Sentry and the dust
        // sound; by 3.5 s it has ended, and by 4.5 s the soldiers fire again.
        Assert.True(Soul.charmed);
        Assert.False(gunshot.isPlaying);
        Assert.Contains(Part<BasicSolider>("Z2Sentry").GetComponentsInChildren<Transform>(), t => t.name == "Particles");
        Assert.True(Part<AudioSource>("dust").isPlaying);
        Play("wait 1");
        Assert.False(Soul.charmed);
        Play("wait 1");
        Assert.True(gunshot.isPlaying);
    }

    [Fact]
    public void CameraFollowsAndShakesAndTheArrowPointsAtItsTarget()
    {
        Transform rig = Find("CameraRig").transform;
        Root("Z1Civilian3");
        Play("wait 2");
        // After 2 s the rig is within 0.05 of the soul, and the Arrow's up axis points from
        // ZoneBlocade1 toward the rig.
        Assert.True(Vector2.Distance(rig.position, Soul.transform.position) < 0.05f);
        Vector2 toRig = ((Vector2)(rig.position - Find("ZoneBlocade1").transform.position)).normalized;
        Assert.True(Vector2.Distance(Find("Arrow").transform.up, toRig) < 0.01f);
        Play("tap P");
        Assert.True(Vector2.Distance(rig.position, Soul.transform.position) > 0.001f);
        UnityEngine.Object.Destroy(Find("ZoneBlocade1"));
        Play("wait 0.04");
        Assert.Null(Find("Arrow"));
    }

    [Fact]
    public void BackgroundMusicCrossfadesFromTheFirstTrackToTheSecond()
    {
        AudioSource first = Part<AudioSource>("firstBgMusic");
        AudioSource second = Part<AudioSource>("secondBgMusic");
        Play("send SoundManager PlayFirstBG");
        Assert.True(first.isPlaying);
        Play("send SoundManager PlaySecondBG\nwait 2.1");
        Assert.True(second.isPlaying);
        Assert.Equal(0, first.volume, 2);
        Assert.Equal(1, second.volume, 2);
    }

    [Fact]
    public void ChangeStateRootsTheCocoon()
    {
        Play("send StartCocoon ChangeState");
        Assert.Null(Find("CocoonRoot"));
        Assert.Equal("rooted", Part<SpriteRenderer>("StartCocoon").sprite.name);
        Assert.False(Part<Animator>("StartCocoon").enabled);
    }

    [Fact]
    public void OlderAiWandersPanicsFollowsTheCharmAndFires()
    {
        HumanAI wanderer = Part<HumanAI>("HumanAI");
        wanderer.Panic(Vector2.zero);
        Assert.Equal("Panic", Field(wanderer, "state").ToString());
        wanderer.Charm();
        Play("wait 4");
        // Once charmed, the AI reaches the soul within 4 s and fires within 2 s more; a cosine
        // above 0.99 means the bullet's right axis is within about 8 degrees of the soul.
        Assert.True(Vector2.Distance(wanderer.transform.position, Soul.GetPosition()) < 0.3f);
        GameObject bullet = null;
        for (int i = 0; i < 100 && bullet == null; i++)
        {
            Play("wait 0.02");
            bullet = Find("Bullet(Clone)");
        }
        Assert.True(Vector2.Dot(bullet.transform.right, (Soul.GetPosition() - (Vector2)bullet.transform.position).normalized) > 0.99f);
        Vector2 at = wanderer.transform.position;
        Play("send HumanAI Cocoon\nwait 0.02");
        Assert.Null(Find("HumanAI"));
        Assert.Equal(at, (Vector2)Program.Host().transform.position);
    }

    [Fact]
    public void ShieldsAndBasicBlockadesNeverBecomeCocoons()
    {
        Soul.UnlockAbility(2);
        Play("mouse -3.25 3.25\ntap E\nwait 0.5");
        Assert.NotNull(Find("Shield"));
        Assert.NotNull(Find("BasicBlocade"));
        Assert.Equal("StartCocoon", Program.Host().name);
    }
}

public class RuleTests : GameTest
{
    [Fact]
    public void RootPullsBackOnReleaseAndIgnoresAPressMeanwhile()
    {
        // After a 1 s hold and release, RootPivot is still there one step later; a press in that
        // time must not start the flipped attack, and 0.5 s after release the root is gone.
        Play("mouse -5 -5\npress Mouse0\nwait 1\nrelease Mouse0\nwait 0.02");
        Assert.NotNull(Find("RootPivot"));
        Play("press Mouse0\nwait 0.02");
        Assert.False(Part<Animator>("Soul").values["AttackFlipped"]);
        Play("release Mouse0\nwait 0.5");
        Assert.Null(Find("RootPivot"));
    }

    [Fact]
    public void SoulKeepsTenHostsAndFallsBackToTheLatest()
    {
        Cocoon start = Part<Cocoon>("StartCocoon");
        Root("Z1Civilian3");
        Cocoon other = Program.Host();
        // Twelve switches alternate the two cocoons and end on other, yet the history counts 10,
        // so it is capped there; damage then returns the soul to start, the cocoon switched from
        // last.
        for (int i = 0; i < 6; i++)
        {
            Soul.ChangeTarget(start);
            Soul.ChangeTarget(other);
        }
        Assert.Equal(10, ((ICollection)Field(Soul, "lastCocoon")).Count);
        Soul.TakeDamage();
        Assert.Equal(start, Program.Host());
    }

    [Fact]
    public void PolicemenAndSoldiersTakeHpHitsBeforeTheyBecomeCocoons()
    {
        Part<ZoneController>("Zone2").Load();
        BasicPoliceman policeman = Part<BasicPoliceman>("Z2Policeman");
        BasicSolider soldier = Part<BasicSolider>("Z2Soldier");
        // The policeman survives one hit and the soldier two before Cocoon returns true.
        Assert.False(policeman.Cocoon());
        Assert.True(policeman.Cocoon());
        Assert.False(soldier.Cocoon());
        Assert.False(soldier.Cocoon());
        Assert.True(soldier.Cocoon());
    }

    [Fact]
    public void HumanTheSpawnerMadeCountsTowardNoZone()
    {
        Root("Z1Civilian3");
        BasicHuman spawned = Part<BasicHuman>("Human(Clone)");
        Assert.True(spawned.Cocoon());
        Play("wait 0.02");
        // spawned still holds its reference after the object is destroyed, so Assert.Null would
        // fail; the overloaded == of UnityEngine.Object reports a destroyed object as null.
        Assert.True(spawned == null);
        Assert.DoesNotContain(spawned, Spawner.spawner.GetallAi());
        // Progress stays at the 2/3 reached by rooting Z1Civilian3, so this cocoon counts toward
        // no zone.
        Assert.Equal(2 / 3f, Part<Slider>("Progress").value, 3);
    }
}
