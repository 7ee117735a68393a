/*
 * Drives the example game end to end under xUnit. Each test starts a fresh run through the
 * constructor, sends pad events as text through Pad and advances the engine in whole frames with
 * Run. It then reads the scene back by slash-separated object paths. Join and Play build on Run to
 * reach the first game level before or after its countdown, so tests that need a match begin with
 * one of them. Presses are sent with a 1 and released later with a 0, and sticks are released with
 * 0 0.
 */
using System;
using System.Linq;
using UnityEngine;
using XInputDotNetPure;
using Xunit;

// The engine's state is static: one test at a time, each from a fresh run of the example's levels.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this restarts the levels before each one.
    /// </summary>
    public JobTests() => Levels.Start();

    static void Pad(params string[] inputs)
    {
        // Each input is one event of space-separated words, such as "One left 1 0", which splits
        // into four words before it goes to Program.Apply.
        foreach (string input in inputs)
            Program.Apply(input.Split(' '));
    }

    /// <summary>
    /// Runs frames for the seconds given and counts the frames on which what became true.
    /// </summary>
    static int Run(float seconds, Func<bool> what = null)
    {
        int times = 0;
        bool was = false;
        // The frame count is the seconds divided by the frame length, rounded to the nearest whole
        // number so that a float quotient just under an integer keeps its last frame. Zero seconds
        // runs no frames.
        for (int frame = 0; frame < Math.Round(seconds / Engine.FrameSeconds); frame++)
        {
            Engine.Frame();
            bool now = what != null && what();
            // Only a false-to-true change counts. If what holds on frames 2, 3 and 6 and nowhere
            // else, the result is 2. A predicate already true on the first frame counts once, and
            // with no predicate the result is 0.
            times += now && !was ? 1 : 0;
            was = now;
        }
        return times;
    }

    /// <summary>
    /// Pads One onwards join; returns once Level1 is laid out, before its countdown.
    /// </summary>
    static void Join(int players)
    {
        // Pads are taken in PlayerIndex order, so two players means One and Two; each is connected
        // and holds A.
        foreach (string pad in Enum.GetNames<PlayerIndex>().Take(players))
            Pad(pad + " connect", pad + " A 1");
        // A is held for one short run, then released before the three seconds in which the menu
        // counts down and loads level index 1.
        Run(0.1f);
        foreach (string pad in Enum.GetNames<PlayerIndex>().Take(players))
            Pad(pad + " A 0");
        Run(3f);
        Assert.Equal(1, Application.loadedLevel);
    }

    /// <summary>
    /// Joins, then returns once Level1's countdown has ended.
    /// </summary>
    static void Play(int players)
    {
        Join(players);
        // 4.1 seconds passes the point, about four seconds after Join, where the countdown is
        // hidden and players can move.
        Run(4.1f);
    }

    static GameObject Named(string path)
    {
        string[] names = path.Split('/');
        // The first part must name a root object, or First throws. Each later part is looked up
        // one child deeper, so "HUD/ScoreGreen/Round1" walks three levels.
        Transform t = UnityEngine.Object.FindObjectsOfType<Transform>().First(x => x.parent == null && x.name == names[0]);
        foreach (string name in names.Skip(1))
            t = t.FindChild(name);
        return t.gameObject;
    }

    static string Shown(string path)
    {
        tk2dSprite sprite = Named(path).GetComponent<tk2dSprite>();
        // An id of -1, which SetSprite stores for a name not in the list, makes this index throw.
        return sprite.names[sprite.spriteId];
    }

    static string Text(string path) => Named(path).GetComponent<tk2dTextMesh>().text;

    static T Part<T>(string path) where T : Component => Named(path).GetComponent<T>();

    [Fact]
    public void APressJoinsTheFirstFreePlayerAndShowsItsPad()
    {
        // Pad Two presses A while One is only connected, so the first colour, Blue, goes to pad
        // Two, and One, pressing later, gets Green.
        Pad("One connect", "Two connect", "Two A 1");
        Run(0.1f);
        Assert.Equal(PlayerIndex.Two, ControllerManager.Instance.GetPlayerIndex(Player.Blue));
        Assert.False(ControllerManager.Instance.HasPlayerJoined(Player.Green));
        Assert.True(Part<AudioSource>("JoinBlue").isPlaying);

        Run(0.5f);
        Assert.True(Part<tk2dSprite>("JoinBlue").color.a > 0.9f);
        Assert.True(Part<tk2dSprite>("JoinBlue/Pad2").color.a > 0.9f);
        // Only the joined pad's icon under JoinBlue is lit; the icons for pads 1, 3 and 4 stay
        // fully transparent.
        Assert.All(new[] { 1, 3, 4 }, i => Assert.Equal(0f, Part<tk2dSprite>("JoinBlue/Pad" + i).color.a));
        Assert.True(Part<tk2dSprite>("JoinGreen").color.a < 0.25f);

        Pad("One A 1");
        Run(0.1f);
        Assert.Equal(PlayerIndex.One, ControllerManager.Instance.GetPlayerIndex(Player.Green));
    }

    [Fact]
    public void BOrADisconnectDropsEveryJoin()
    {
        Pad("One connect", "Two connect", "One A 1", "Two A 1");
        Run(0.1f);
        Assert.Equal(PlayerIndex.One, ControllerManager.Instance.GetPlayerIndex(Player.Blue));
        Assert.Equal(PlayerIndex.Two, ControllerManager.Instance.GetPlayerIndex(Player.Green));

        // A single B press on pad One clears both joins, not just One's, as the reserved count of
        // zero shows.
        Pad("One A 0", "Two A 0", "One B 1");
        Run(1f);
        Assert.Equal(0, ControllerManager.Instance.CountPlayersReserved);
        Assert.True(Part<tk2dSprite>("JoinBlue").color.a < 0.25f);

        Pad("One B 0", "Two A 1");
        Run(0.1f);
        Assert.True(ControllerManager.Instance.HasPlayerJoined(Player.Blue));
        // Disconnecting the pad that joined drops its player without any button.
        Pad("Two disconnect");
        Run(0.1f);
        Assert.False(ControllerManager.Instance.HasPlayerJoined(Player.Blue));
    }

    [Fact]
    public void BackQuitsFromAGameLevel()
    {
        Join(2);
        Pad("Three connect");
        Run(0.1f);
        Assert.True(Engine.running);
        // Pad Three is connected but never joined, yet its Back press stops the engine.
        Pad("Three Back 1");
        Run(0.1f);
        Assert.False(Engine.running);
    }

    [Fact]
    public void EnoughPlayersCountDownAndStartTheMatchAfreshAndALeaveRestartsTheCount()
    {
        // Red wins a round before the match, so the end of the test can check that starting the
        // match zeroes the tallies.
        Roundmanager.Instance.WonRound(Player.Red);
        Pad("One connect", "Two connect", "One A 1", "Two A 1");
        Run(1.1f);
        Pad("One A 0", "Two A 0");
        Assert.Equal("STARTING IN: 2", Text("StartText"));

        // One player leaving clears the countdown text. After rejoining, the count starts over, so
        // at 2.9 seconds level 0 is still loaded, and 0.3 seconds more reaches Level1.
        Pad("Two B 1");
        Run(0.1f);
        Assert.Equal("", Text("StartText"));

        Pad("Two B 0", "One A 1", "Two A 1");
        Run(2.9f);
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal("STARTING IN: 1", Text("StartText"));
        Run(0.3f);
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.Equal(0, Roundmanager.Instance.GetWonRounds(Player.Red));
    }

    [Fact]
    public void ALevelSpawnsTheJoinedPlayersAndCountsDownBeforePlay()
    {
        Join(3);
        // The stick held from here has no effect during the countdown: Blue's x is still 32 a
        // second later and only exceeds it once the countdown is hidden.
        Pad("One left 1 0");
        Run(0.1f);
        Assert.Equal(new[] { "Blue", "Green", "Red" }, UnityEngine.Object.FindObjectsOfType<PlayerController>().Select(p => p.name));
        // Three joined players select the three-player HUD bar and show only their own score
        // panels, so Yellow's stays inactive.
        Assert.Equal("UIbar_3UP", Shown("HUD/UIBar"));
        Assert.True(Named("HUD/ScoreRed").activeInHierarchy);
        Assert.False(Named("HUD/ScoreYellow").activeInHierarchy);
        CountDown countDown = CountDown.Instance;
        Assert.True(countDown.m_Count.isPlaying);
        // A scale other than 1 shows the countdown being punched as it starts.
        Assert.NotEqual(1f, countDown.transform.localScale.x);

        Run(1f);
        Assert.Equal("2", Shown("CountDown"));
        Assert.True(countDown.m_Count.isPlaying);
        Assert.Equal(32f, Named("Blue").transform.position.x);
        Assert.Equal("30", Text("HUD/Clock"));

        Run(2f);
        Assert.Equal("paint", Shown("CountDown"));
        Assert.True(countDown.m_Go.isPlaying);
        Run(1f);
        Assert.False(countDown.gameObject.activeInHierarchy);
        Assert.True(Named("Blue").transform.position.x > 32f);

        // Two wins for Green before Level2 loads light Round1 and Round2 of its panel and leave
        // Round3 dark. Blue has no wins and lights no round.
        Roundmanager.Instance.WonRound(Player.Green);
        Roundmanager.Instance.WonRound(Player.Green);
        Application.LoadLevel(2);
        Run(0.04f);
        Assert.Equal(new[] { true, true, false }, new[] { 1, 2, 3 }.Select(i => Named("HUD/ScoreGreen/Round" + i).activeInHierarchy));
        Assert.False(Named("HUD/ScoreBlue/Round1").activeInHierarchy);
    }

    [Fact]
    public void TheLeftStickAcceleratesTurnsAndStepsThenItsReleaseSlowsDown()
    {
        Play(2);
        Rigidbody blue = Part<Rigidbody>("Blue");
        Pad("One left 1 0");
        Run(0.02f);
        // Speed builds from 20 after 0.02 seconds to 160 after 0.6 seconds.
        Assert.Equal(20f, blue.velocity.x, 3);

        AudioSource[] steps = blue.GetComponents<AudioSource>();
        Assert.True(steps[0].isPlaying);

        Run(0.58f);
        Assert.Equal(160f, blue.velocity.x, 3);
        // -0.7071 is sin(-45°), the z part of a quaternion for a -90° turn about Z, so Blue has
        // turned a quarter turn.
        Assert.Equal(-0.7071f, blue.transform.rotation.z, 3);
        Assert.True(blue.GetComponent<tk2dSpriteAnimator>().IsPlaying("Walking"));
        // The two step sounds take turns: after 0.6 seconds the second plays and the first has
        // stopped.
        Assert.True(steps[1].isPlaying && !steps[0].isPlaying);

        Pad("One left 0 0");
        Run(0.02f);
        // Releasing the stick cuts speed to 0.8 of its value within 0.02 seconds, so 160 becomes
        // 128, and the animation returns to Idle.
        Assert.Equal(128f, blue.velocity.x, 3);
        Assert.True(blue.GetComponent<tk2dSpriteAnimator>().IsPlaying("Idle"));
    }

    [Fact]
    public void AHeldRightStickFiresAfterAimingAndTheBulletStunsAnotherPlayer()
    {
        Play(2);
        Rigidbody blue = Part<Rigidbody>("Blue"), green = Part<Rigidbody>("Green");
        // The right stick is held for 0.28 seconds without a shot while Blue's upward speed is 80.
        // Within the next 0.04 seconds a bullet appears and that speed falls below 50.
        Pad("One left 0 1", "One right 0 1");
        Run(0.28f);
        Assert.Equal(80f, blue.velocity.y, 3);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BulletComponent>());

        Run(0.04f);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<BulletComponent>());
        Assert.True(blue.velocity.y < 50f);

        Pad("One left 0 0", "One right 0 0");
        Run(1f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BulletComponent>());
        // Green's speed is 40 half a second after it starts moving and 160 two seconds later, so
        // the stun from the bullet holds it to a quarter of full speed.
        Pad("Two left 1 0");
        Run(0.5f);
        Assert.Equal(40f, green.velocity.x, 3);
        Run(1.5f);
        Assert.Equal(160f, green.velocity.x, 3);
    }

    [Fact]
    public void BulletsAreRemovedByWallsAndByEachOther()
    {
        Play(2);
        Pad("One right -1 0");
        // A short flick fires one bullet to the left, and a wall removes it within 0.3 seconds.
        Run(0.34f);
        Pad("One right 0 0");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<BulletComponent>());
        Run(0.3f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BulletComponent>());

        Run(1f);
        // One fires along +y and Two along -y. Both bullets vanish, and Green still reaches 160,
        // so neither bullet reached a player.
        Pad("One right 0 1", "Two right 0 -1");
        Run(0.34f);
        Pad("One right 0 0", "Two right 0 0", "Two left 1 0");
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<BulletComponent>().Length);
        Run(0.5f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BulletComponent>());
        Assert.Equal(160f, Part<Rigidbody>("Green").velocity.x, 3);
    }

    [Fact]
    public void EnteringATilePaintsItAndMovesItToItsNewOwner()
    {
        Play(2);
        TilePainter blue = Part<TilePainter>("Blue"), green = Part<TilePainter>("Green");
        Pad("One left 1 0");
        Run(0.5f);
        Pad("One left 0 0");
        Assert.Equal("blue_floor", Shown("Tile 3,1"));
        Assert.Same(blue, Part<ColourTile>("Tile 3,1").GetOwner());
        // Blue holds 4 tiles after half a second, and the round tally matches that.
        Assert.Equal(4, PaintTracker.Instance.GetTileCount(blue));
        Assert.Equal(4, Roundmanager.Instance.GetTilesColoured(Player.Blue));

        Pad("Two left 0 -1");
        Run(1.1f);
        Assert.Equal("green_floor", Shown("Tile 1,1"));
        Assert.Same(green, Part<ColourTile>("Tile 1,1").GetOwner());
        // When Green repaints one of Blue's tiles, Blue's held count falls to 3 but its round
        // tally stays 4, since the tally counts tiles coloured, not tiles held.
        Assert.Equal(3, PaintTracker.Instance.GetTileCount(blue));
        Assert.Equal(4, Roundmanager.Instance.GetTilesColoured(Player.Blue));
        Assert.Equal(PaintTracker.Instance.GetTileCount(green), Roundmanager.Instance.GetTilesColoured(Player.Green));
    }

    [Fact]
    public void TheLeaderAtTenPercentIsPunchedLitAndVibrated()
    {
        Play(2);
        Pad("One left 1 0");
        Run(0.3f);
        Pad("Two left 1 0");
        Run(1.2f);
        Pad("One left 0 0");
        // Green, which moved longer, leads, and its panel is punched within 0.9 seconds; Blue's
        // panel never is.
        Assert.True(Run(0.9f, () => Named("HUD/ScoreGreen").transform.localScale.x != 1f) > 0);
        Pad("Two left 0 0");
        Assert.Equal(0, Run(1f, () => Named("HUD/ScoreBlue").transform.localScale.x != 1f));
        // At 11% Green has passed ten percent while Blue at 9% has not, so only pad Two vibrates
        // and only Green's halo is lit.
        Assert.Equal("9%", Text("HUD/ScoreBlue/Percent"));
        Assert.Equal("11%", Text("HUD/ScoreGreen/Percent"));

        Assert.True(Run(1.5f, () => GamePad.GetVibration(PlayerIndex.Two).left > 0.15f) > 0);
        Assert.Equal(0, Run(1f, () => GamePad.GetVibration(PlayerIndex.One).left > 0.01f));
        Assert.True(Part<Light2D>("Green/Halo").LightRadius > 60f);
        Assert.True(Part<Light2D>("Blue/Halo").LightRadius < 1f);
    }

    [Fact]
    public void TheClockCountsAfterTheCountdownAndWarnsEachSecond()
    {
        Join(2);
        tk2dTextMesh clock = Part<tk2dTextMesh>("HUD/Clock");
        // The clock still reads 30 at 2.9 seconds after Join and reads 29 at 3.1 seconds, with its
        // green channel still full.
        Run(2.9f);
        Assert.Equal("30", clock.text);
        Run(0.2f);
        Assert.Equal("29", clock.text);
        Assert.Equal(1f, clock.color.g);

        Run(20f);
        Assert.Equal("9", clock.text);
        // By the time it reads 9, the green channel is gone from the clock's colour.
        Assert.Equal(0f, clock.color.g);
        Run(0.4f);
        // Three rising edges in three seconds means the warning sound starts once each second.
        Assert.Equal(3, Run(3f, () => clock.GetComponent<AudioSource>().isPlaying));
        Assert.True(Run(0.6f, () => clock.transform.localScale.x != 1f) > 0);
    }

    [Fact]
    public void AtZeroTheLeaderWinsTheRoundAndTheNextLevelLoads()
    {
        Play(2);
        Pad("Two left 1 0");
        Run(0.5f);
        Pad("Two left 0 0");
        Run(28.3f);
        // The HUD is fetched while it is still active and then kept, so the check after it is
        // hidden reads that same object.
        GameObject hud = Named("HUD");
        Run(0.2f);
        Assert.Equal("Green_wins", Shown("WinnerText/Banner"));
        Assert.True(Named("WinnerText/Banner").activeInHierarchy);
        Assert.False(hud.activeInHierarchy);
        Assert.Equal(1, Roundmanager.Instance.GetWonRounds(Player.Green));

        Transform camera = Part<Transform>("Camera"), green = Part<Transform>("Green");
        Run(4.8f);
        // After the win, time runs below half speed while the camera closes to within 16 units of
        // Green and zooms past 1.8. Level2 loads about five seconds after the banner appears.
        Assert.True(Time.timeScale < 0.5f);
        Assert.True(Math.Abs(camera.position.x - green.position.x) < 16f && Math.Abs(camera.position.y - green.position.y) < 16f);
        Assert.True(Part<tk2dCamera>("Camera").ZoomFactor > 1.8f);
        Run(0.2f);
        Assert.Equal("Level2", Application.loadedLevelName);
    }

    [Fact]
    public void TheGameLevelsTakeTurnsUntilAPlayerHasWonEnoughRounds()
    {
        Join(2);
        Application.LoadLevel(2);
        Run(0.02f);
        // With the limit cut to 0.1, 8.3 seconds is enough for each round to end and the next
        // level to load.
        TimeLimit.Instance.m_TimeLimit = 0.1f;
        Run(8.3f);
        // Starting from Level2, the levels go Level1, then Level2, and after the third round
        // Results loads.
        Assert.Equal("Level1", Application.loadedLevelName);

        TimeLimit.Instance.m_TimeLimit = 0.1f;
        Run(8.3f);
        Assert.Equal("Level2", Application.loadedLevelName);
        TimeLimit.Instance.m_TimeLimit = 0.1f;
        Run(8.3f);
        Assert.Equal("Results", Application.loadedLevelName);
    }

    [Fact]
    public void PaintTrackerLeaderTiesToTheEarliestPainterAndFollowsAMovedTile()
    {
        Join(2);
        Application.LoadLevel(2);
        Run(0.02f);
        // A PaintTracker placed in the level gathers the painters and tiles as a made one does.
        new GameObject("PaintTracker").AddComponent<PaintTracker>();
        Run(0.02f);
        PaintTracker tracker = PaintTracker.Instance;
        TilePainter blue = Part<TilePainter>("Blue"), green = Part<TilePainter>("Green");
        ColourTile tile = Part<ColourTile>("Tile 5,5");
        // Both painters hold one tile each, and the tie goes to Blue.
        Assert.Same(blue, tracker.GetCurrentLeader());

        // Traced counts: Blue 1, Green 1. Green paints an unowned tile and leads 2 to 1, which
        // shows as 2 percent. Blue then takes that tile, leaving Blue 2 and Green 1.
        tracker.TilePainted(tile, null, green);
        Assert.Same(green, tracker.GetCurrentLeader());
        Assert.Equal(2, tracker.GetPercentage(green));

        tracker.TilePainted(tile, green, blue);
        Assert.Same(blue, tracker.GetCurrentLeader());
        Assert.Equal(1, tracker.GetTileCount(green));
        Assert.Equal(2, tracker.GetTileCount(blue));
    }

    [Fact]
    public void RoundmanagerWinnerHasTheMostRoundsUntilReset()
    {
        Roundmanager rounds = Roundmanager.Instance;
        rounds.WonRound(Player.Red);
        rounds.WonRound(Player.Green);
        rounds.WonRound(Player.Green);
        rounds.TileColoured(Player.Red);
        // Green's two rounds beat Red's one round plus one coloured tile.
        Assert.Equal(Player.Green, rounds.GetWinner());

        rounds.Reset();
        Assert.Equal(0, rounds.GetWonRounds(Player.Green));
        Assert.Equal(0, rounds.GetTilesColoured(Player.Red));
        // With every tally zero after Reset, the winner falls to Blue.
        Assert.Equal(Player.Blue, rounds.GetWinner());
    }

    [Fact]
    public void ResultsShowTheChampionAndTalliesAndAReturnsAfterTheMinimumTime()
    {
        Join(2);
        for (int i = 0; i != 3; i++)
            Roundmanager.Instance.WonRound(Player.Green);
        Application.LoadLevel("Results");
        Run(0.04f);
        Assert.Equal("green", Shown("Champion"));
        Assert.Equal("Green_wins", Shown("Champion/WinnerText"));
        Assert.Equal("3", Text("ResultGreen/Rounds"));
        // Green shows 1 coloured tile although it never moved.
        Assert.Equal("1", Text("ResultGreen/Tiles"));
        Assert.Equal("0", Text("ResultBlue/Rounds"));
        // Only the joined players get result panels, Blue before Green.
        Assert.Equal(new[] { "ResultBlue", "ResultGreen" }, UnityEngine.Object.FindObjectsOfType<PlayerFinalResult>().Select(r => r.name));

        // A is pressed as soon as Results loads, yet the return to PlayerSelect waits until about
        // two seconds in.
        Pad("One A 1");
        Run(1.8f);
        Assert.Equal("Results", Application.loadedLevelName);
        Run(0.2f);
        Assert.Equal("PlayerSelect", Application.loadedLevelName);
    }

    [Fact]
    public void TheTitleWigglesAlongX()
    {
        Transform title = Part<Transform>("Title");
        // The title's x changes at some point within a second while its y stays 0.
        Assert.True(Run(1f, () => title.position.x != 0f) > 0);
        Assert.Equal(0f, title.position.y);
    }
}
