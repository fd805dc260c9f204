// One test per job of the game through the court that example/ builds, then the branches
// that the jobs rest on. The stand-in's state is static, so every test starts from a fresh court.
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class GameTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so the constructor builds a fresh court every
    /// time.
    /// </summary>
    private readonly Court c;

    public GameTests()
    {
        // Reset must come first. Court adds its objects to the static GameObject.all, and objects
        // left over from earlier tests would otherwise keep running in Engine.Step.
        // Advertisement.shown is static too and is not cleared by Reset.
        Engine.Reset();
        Advertisement.shown.Clear();
        c = new Court();
    }

    /// <summary>
    /// Steps calls Engine.Step, not Court.Step, so there is no wall clamp, no swing clip and no
    /// automatic ground or net touch.
    /// </summary>
    private static void Steps(int n)
    {
        for (int i = 0; i < n; i++) {
            Engine.Step();
        }
    }

    /// <summary>
    /// A press is seen only in the next step, so Keys presses and then steps once.
    /// </summary>
    private static void Keys(params string[] keys)
    {
        Array.ForEach(keys, Engine.Press);
        Engine.Step();
    }

    /// <summary>
    /// Touch sends the collision no matter where the shuttle is.
    /// </summary>
    private void Touch(GameObject with) => c.shuttle.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(with));

    // Player controls
    [Fact]
    public void LeftPlayerRunsWhileDIsHeldAndGoesBackWhenReleased()
    {
        Keys("d");
        Assert.Equal(5, c.p1.rb.velocity.x);
        Engine.Release("d");
        Engine.Step();
        // The test expects the player, once D is released, to run back at the opposite speed, -5.
        Assert.Equal(-5, c.p1.rb.velocity.x);
    }

    [Fact]
    public void RightPlayerKeysAndFlatSwingIgnoredWhileServing()
    {
        // While serving, the flat swing (Down) is expected to be ignored, but the up swing is
        // taken.
        Keys("left", "down");
        Assert.Equal(-5, c.p2.rb.velocity.x);
        Assert.False(c.p2.swinganim.GetBool("swing"));
        Keys("up");
        Assert.True(c.p2.swinganim.GetBool("swingup"));
        c.p2.serving = false;
        Keys("down");
        Assert.True(c.p2.swinganim.GetBool("swing"));
        c.p2.SwingEnd();
        Assert.False(c.p2.swinganim.GetBool("swing"));
    }

    // Serve line
    [Fact]
    public void RunningStopsAtTheServeLine()
    {
        // x -3.95 is 0.05 past the serve line at -4. Here the test expects zero speed and no snap
        // back, while at -3.5 the next test expects the player put back on -4.
        c.p1.transform.position = new Vector3(-3.95f, 1);
        Keys("d");
        Assert.Equal(0, c.p1.rb.velocity.x);
        Assert.Equal(-3.95f, c.p1.transform.position.x);
    }

    [Fact]
    public void OvershootSnapsBackOntoTheServeLineOnBothSides()
    {
        c.p1.transform.position = new Vector3(-3.5f, 1);
        c.p2.transform.position = new Vector3(3.5f, 1);
        Keys("d", "left");
        Assert.Equal(-4, c.p1.transform.position.x);
        Assert.Equal(4, c.p2.transform.position.x);
    }

    // Eye follows the shuttle
    [Fact]
    public void EyeTurnsTowardTheShuttleAboveAndBelow()
    {
        // With zero speed p1 stays at (-9, 1), so the eye is at (-9, 1.5). The shuttle on its spot
        // at (-8, 2) is 1 across and 0.5 up, and atan(0.5) ≈ 26.5651°.
        c.p1.spd = Vector2.zero;
        Engine.Step();
        Assert.Equal(26.5651, c.p1.eyeball.eulerAngles.z, 2);
        // The shuttle is expected to follow the moved spot. From the eye it is then 1 across and 1
        // down, which gives -45°.
        c.shuttle.player1shuttlepos.position = new Vector3(-8, 0.5f);
        Engine.Step();
        Assert.Equal(-45, c.p1.eyeball.eulerAngles.z, 2);
    }

    // Bot opponent
    [Fact]
    public void RightBotRerollsChasesTheShuttleAndSwingsBelowItsHitHeight()
    {
        c.p2.Bot(true);
        // 251 frames is 5.02 s. The bot's rerolled hit height is expected to lie in the level-0
        // range [0.5, 0.9], and its racketbot at the right player's -1.5 to -0.5 offset.
        Steps(251);
        Assert.InRange(c.p2.hitfloat, c.p2.hitydown[0], c.p2.hityup[0]);
        Assert.InRange(c.p2.racketbot.position.x - c.p2.transform.position.x, -1.5f, -0.5f);
        c.p2.hitfloat = 2;
        c.p2.serving = false;
        c.shuttle.served = true;
        c.p2.RunFalse();
        // The shuttle is 2 units from racketbot at height 3, above hitfloat 2. The bot is expected
        // to run without swinging.
        c.shuttle.transform.position = new Vector3(c.p2.racketbot.position.x - 2, 3);
        Engine.Step();
        Assert.True(c.p2.run);
        Assert.False(c.p2.swinganim.GetBool("swing"));
        // At 0.5 from racketbot and height 1.5, below hitfloat, the bot is expected to stop and
        // swing.
        c.shuttle.transform.position = new Vector3(c.p2.racketbot.position.x + 0.5f, 1.5f);
        Engine.Step();
        Assert.False(c.p2.run);
        Assert.True(c.p2.swinganim.GetBool("swing"));
    }

    [Fact]
    public void LeftBotMirrorsTheRight()
    {
        c.p1.Bot(true);
        c.p1.hitfloat = 2;
        c.p1.serving = false;
        c.shuttle.served = true;
        // p1's racketbot is at (-8, 2). The shuttle 3 units away at 1.5, below hitfloat 2, is
        // expected to set both run and swing in the same frame.
        c.shuttle.transform.position = new Vector3(-5, 1.5f);
        Engine.Step();
        Assert.True(c.p1.run);
        Assert.True(c.p1.swinganim.GetBool("swing"));
    }

    [Fact]
    public void BotSwingsUpWhileServingAndWhenTheShuttleIsLowInFront()
    {
        c.p2.Bot(true);
        // p2 serves because p1serving is false. With hitfloat 3 the bot is expected to ask for an
        // up swing within two frames.
        c.p2.hitfloat = 3;
        c.shuttle.p1serving = false;
        Steps(2);
        Assert.True(c.p2.swinganim.GetBool("swingup"));
        Assert.False(c.p2.swinganim.GetBool("swing"));
        c.p2.swinganim.SetBool("swingup", false);
        c.p2.serving = false;
        c.shuttle.served = true;
        // A shuttle low in front, at height 0.3, is also expected to draw an up swing rather than
        // a flat one.
        c.shuttle.transform.position = new Vector3(5, 0.3f);
        Engine.Step();
        Assert.True(c.p2.swinganim.GetBool("swingup"));
        Assert.False(c.p2.swinganim.GetBool("swing"));
    }

    // Racket hit
    [Fact]
    public void RacketSendsTheShuttleTowardPos2AtItsSpeed()
    {
        // One step first, so every script's Start has run before the direct calls.
        Engine.Step();
        c.racket1.pos1.position = new Vector3(0, 0);
        // pos1→pos2 is (3, 4), of length 5, giving the unit direction (0.6, 0.8). At speed 10 the
        // expected velocity is (6, 8).
        c.racket1.pos2.position = new Vector3(3, 4);
        c.racket1.spd = 10;
        c.racket1.gameObject.SendMessage("OnTriggerEnter2D", c.shuttle.GetComponent<Collider2D>());
        var v = c.shuttle.GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(6, v.x, 4);
        Assert.Equal(8, v.y, 4);
        var aud = c.racket1.GetComponent<AudioSource>();
        Assert.True(aud.isPlaying);
        Assert.InRange(aud.pitch, 0.9f, 1.1f);
        Assert.True(c.shuttle.p1);
    }

    [Fact]
    public void SecondTouchAndOtherObjectsAreIgnoredAndUpSwingGoesTowardPosup()
    {
        Engine.Step();
        var rb = c.shuttle.GetComponent<Rigidbody2D>();
        c.racket2.hit = true;
        c.racket2.gameObject.SendMessage("OnTriggerEnter2D", c.shuttle.GetComponent<Collider2D>());
        c.racket2.hit = false;
        // A fresh Collider2D on the ground is not the shuttle's, so it is expected to be ignored
        // as well.
        c.racket2.gameObject.SendMessage("OnTriggerEnter2D", c.ground.AddComponent<Collider2D>());
        Assert.Equal(0, rb.velocity.y);
        Assert.False(c.shuttle.served);
        c.racket2.swingup = true;
        // posup one unit above pos1 gives the direction (0, 1). At spd 12 the expected velocity y
        // is 12.
        c.racket2.posup.position = c.racket2.pos1.position + new Vector3(0, 1);
        c.racket2.gameObject.SendMessage("OnTriggerEnter2D", c.shuttle.GetComponent<Collider2D>());
        Assert.Equal(12, rb.velocity.y, 4);
        Assert.True(c.shuttle.p2);
    }

    // Serve and flight
    [Fact]
    public void ShuttleWaitsOnTheServersSpotAndTheFirstHitServesIt()
    {
        c.shuttle.p1serving = false;
        Engine.Step();
        Assert.Equal(8, c.shuttle.transform.position.x);
        c.shuttle.p1serving = true;
        Engine.Press("w");
        // Court.Step runs the swing clip. Racket 1 at (-8, 2) is 0 from the shuttle on its spot,
        // within Reach, so the serve hits on this frame.
        c.Step();
        Assert.True(c.shuttle.served);
        Assert.False(c.p1.serving || c.p2.serving);
        Assert.True(c.shuttle.p1);
        for (int i = 0; i < 10; i++) {
            c.Step();
        }
        var v = c.shuttle.GetComponent<Rigidbody2D>().velocity;
        // After 10 frames the shuttle's z angle is expected to match its flight direction in
        // degrees.
        Assert.Equal(Math.Atan2(v.y, v.x) * 180 / Math.PI, c.shuttle.transform.eulerAngles.z, 2);
        // The drag slows only a shuttle faster than 1 sideways, so a slow one keeps its x speed.
        c.shuttle.GetComponent<Rigidbody2D>().velocity = new Vector2(0.5f, 5);
        Engine.Step();
        Assert.Equal(0.5f, c.shuttle.GetComponent<Rigidbody2D>().velocity.x);
    }

    // Rally scoring
    [Fact]
    public void ServeLandingOnTheRightGivesPlayer1ThePointAndTheServe()
    {
        Engine.Press("w");
        // The serve goes unanswered, since nobody presses for p2. The loop allows up to 500 frames
        // (10 s) for the point.
        for (int i = 0; i < 500 && c.score.p1 == 0; i++) {
            c.Step();
        }
        Assert.Equal("1:0", c.score.scoretxt.text);
        Assert.True(c.shuttle.p1serving && c.p1.serving && c.p2.serving);
    }

    [Fact]
    public void NetAndGroundScoreForTheRightSideAndNothingCountsBeforeTheServe()
    {
        // A ground touch before any serve is expected to score nothing, so the text is still null.
        Touch(c.ground);
        Assert.Null(c.score.scoretxt.text);
        // A net touch after HitShuttle(2) is expected to give the point and the serve to player 1.
        // After HitShuttle(1), player 2 is expected to get them.
        c.shuttle.HitShuttle(2);
        Touch(c.net);
        Assert.Equal("1:0", c.score.scoretxt.text);
        Assert.True(c.shuttle.p1serving);
        c.shuttle.HitShuttle(1);
        Touch(c.net);
        Assert.Equal("1:1", c.score.scoretxt.text);
        Assert.False(c.shuttle.p1serving);
        c.shuttle.HitShuttle(1);
        // A ground touch at x -3 (the left half) is expected to score for player 2, and one at x 3
        // (the right half) for player 1.
        c.shuttle.transform.position = new Vector3(-3, 0);
        Touch(c.ground);
        Assert.Equal("1:2", c.score.scoretxt.text);
        c.shuttle.HitShuttle(2);
        c.shuttle.transform.position = new Vector3(3, 0);
        Touch(c.ground);
        Assert.Equal("2:2", c.score.scoretxt.text);
        Assert.True(c.shuttle.p1serving);
    }

    // Match win
    [Fact]
    public void Player1WinShowsTheScreenAndAdThenMovesToTheNextOpponent()
    {
        c.p2.Bot(true);
        // Seven points is expected to win, showing the screen, confetti and exactly one ad.
        c.score.p1 = 7;
        c.score.scoreUpdate();
        Assert.Equal("player 1 wins!", c.score.winnertext.text);
        Assert.True(c.score.winner.activeSelf && c.score.confetti.activeSelf);
        Assert.Equal(new[] { c.score.ad.placementId }, Advertisement.shown);
        // 5.02 s later the screen is expected to be gone, the score reset to 0:0 and the ladder
        // moved on to level 1.
        Steps(251);
        Assert.False(c.score.winner.activeSelf || c.score.confetti.activeSelf);
        Assert.Equal("0:0", c.score.scoretxt.text);
        Assert.Equal(1, c.p2.botnum);
    }

    [Fact]
    public void Player2WinResetsTheLadderAndNoSecondWinWhileTheScreenIsUp()
    {
        c.p2.Bot(true);
        // The bot is moved to level 1 first, so the reset to 0 after player 2's win can be seen.
        c.p2.ChangeBot();
        c.score.p2 = 7;
        c.score.scoreUpdate();
        // A second update while the screen is up is expected to show no second ad.
        c.score.scoreUpdate();
        Assert.Equal("player 2 wins!", c.score.winnertext.text);
        Assert.Single(Advertisement.shown);
        Steps(251);
        Assert.Equal(0, c.p2.botnum);
        Assert.Equal("0:0", c.score.scoretxt.text);
    }

    // Bot ladder
    [Fact]
    public void ChangeBotShowsTheNextOpponentAndRecordsBotcleared()
    {
        c.p2.Bot(true);
        c.p2.ChangeBot();
        Assert.False(c.p2.bothats[0].activeSelf);
        Assert.True(c.p2.bothats[1].activeSelf);
        Assert.Equal("vs\nSmasher", c.p2.vstext.text);
        Assert.Equal(1, PlayerPrefs.GetInt("botcleared"));
    }

    [Fact]
    public void LadderOnlyInBotModeEndsPastTheLastAndResetKeepsBotcleared()
    {
        // Without Bot(true), ChangeBot is expected to leave botnum at 0.
        c.p2.ChangeBot();
        Assert.Equal(0, c.p2.botnum);
        c.p2.Bot(true);
        // Three changes run past the last level (2) to the final text, and botcleared is expected
        // to reach 3.
        for (int i = 0; i < 3; i++) {
            c.p2.ChangeBot();
        }
        Assert.Equal("You Won Everyone!", c.p2.vstext.text);
        Assert.Equal(3, PlayerPrefs.GetInt("botcleared"));
        c.p2.ResetBot();
        // After ResetBot, a change is expected not to lower botcleared back to 1.
        c.p2.ChangeBot();
        Assert.Equal(3, PlayerPrefs.GetInt("botcleared"));
        c.p2.ResetBot();
        Assert.True(c.p2.bothats[0].activeSelf && !c.p2.bothats[2].activeSelf);
        Assert.Equal("vs\nRookie", c.p2.vstext.text);
    }

    // Hats
    [Fact]
    public void ChangeHatWearsAnUnlockedHat()
    {
        // botcleared 1 is expected to unlock hat 1, whose locked text is "Beat the Rookie".
        PlayerPrefs.SetInt("botcleared", 1);
        c.p1.ChangeHat();
        Assert.True(c.p1.playerhats[1].activeSelf);
        Assert.False(c.p1.locked.activeSelf);
    }

    [Fact]
    public void ChangeHatShowsALockedHatAndWrapsToNoHat()
    {
        c.p1.ChangeHat();
        Assert.False(c.p1.playerhats[1].activeSelf);
        Assert.True(c.p1.playerhats2[1].activeSelf && c.p1.locked.activeSelf);
        Assert.Equal("Beat the Rookie", c.p1.unlocktxt.text);
        // Three more changes run through hats 2 and 3 and wrap to hat 0, which is expected to show
        // no lock.
        for (int i = 0; i < 3; i++) {
            c.p1.ChangeHat();
        }
        Assert.Equal(0, c.p1.hatnum);
        Assert.False(c.p1.locked.activeSelf || c.p1.playerhats2[3].activeSelf);
    }

    // Back key
    [Fact]
    public void EscapeShowsTheMenuAndHidesTheCourt()
    {
        Keys("escape");
        Assert.True(c.menu.activeSelf);
        Assert.False(c.court.activeSelf);
    }

    [Fact]
    public void EscapeDeactivatesAnObjectInBothListsAndQuits()
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        // With the court in both lists, it is expected to end inactive, so deactivation wins over
        // activation. quit is expected to raise Application.quitting.
        c.back.activate = new[] { c.menu, c.court };
        c.back.quit = true;
        Keys("escape");
        // The handler is removed because the static event would outlive this test.
        Application.quitting -= onQuit;
        Assert.False(c.court.activeSelf);
        Assert.True(quit);
    }
}
