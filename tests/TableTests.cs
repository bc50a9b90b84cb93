/*
 * Drives the table through the same typed commands the example program reads, then checks the
 * screen text, Registry values and scene objects. Play starts a new game through Host.Start before
 * its commands, while Run goes on with the current game, so a test can check state between stages.
 * All tests share static state (the Registry, the scene, PlayerPrefs), which is why test
 * parallelization is turned off for the assembly. The command arrays are reusable sequences that
 * bring the table to a mode's start condition.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The table's play, on the table as the example builds it, through typed commands.</summary>
public class TableTests
{
    /// <summary>
    /// Three shots on each ramp; the Super Soup test splits off the last shot so it can check the
    /// mode just before and just after it starts.
    /// </summary>
    static readonly string[] SuperSoupShots = [.. Times(3, "hit RAMP.LEFT"), .. Times(3, "hit RAMP.RIGHT")];
    static readonly string[] MeatpieTargets = ["hit MEAT-M", "hit MEAT-E", "hit MEAT-A", "hit MEAT-T", "hit PIE-P", "hit PIE-I", "hit PIE-E"];
    /// <summary>
    /// The 1.5 second waits outlast the scoop hold, which the scoop test shows ends between 0.5 and
    /// 1.1 seconds, so each ball is kicked out before the next shot; the meatball test expects LOCK
    /// to stay 0 after four commands and reach 2 after all six.
    /// </summary>
    static readonly string[] LightLock = ["hit RAMP.RIGHT", "enter SCOOP.CUTTING_BOARD", "wait 1.5", "hit RAMP.RIGHT", "enter SCOOP.CUTTING_BOARD", "wait 1.5"];
    /// <summary>
    /// The third oven entry gets no wait, so the meatball test can check right away that multiball
    /// has started.
    /// </summary>
    static readonly string[] LockThreeBalls = ["enter SCOOP.OVEN", "wait 1.5", "enter SCOOP.OVEN", "wait 1.5", "enter SCOOP.OVEN"];

    static string[] Times(int count, string command) => Enumerable.Repeat(command, count).ToArray();

    static string Play(params string[] commands)
    {
        Host.Start();
        // The screen that Host.Start returns is dropped; tests look only at the screen after the
        // last command.
        return Run(commands);
    }

    /// <summary>
    /// Only the last command's screen is kept; with no commands the seed from Host.Screen is
    /// returned, so Play() on its own gives the opening screen.
    /// </summary>
    static string Run(params string[] commands) => commands.Aggregate(Host.Screen(), (screen, command) => Host.Run(command));

    /// <summary>
    /// Registry.current is read on each call, so values always come from the game that was started
    /// last.
    /// </summary>
    static long Value(string name) => Registry.current.GetValue(name);

    static GameObject[] Balls => GameObject.FindGameObjectsWithTag("Player");

    static Vector3 Velocity(GameObject ball) => ball.GetComponent<Rigidbody>().velocity;

    /// <summary>
    /// The light list is the text between the first and second " || ", split on spaces, so a name
    /// counts only as an exact word: in "x || MEAT-M CLOGGED || y", MEAT-M is lit and MEAT is not.
    /// </summary>
    static bool Lit(string screen, string light) => screen.Split(" || ")[1].Split(' ').Contains(light);

    [Fact]
    public void NewGamePutsTheFirstBallInTheShooterLane()
    {
        var screen = Play();
        Assert.Contains("Ball: 1", screen);
        Assert.Contains("SCORE: 0", screen);
        // A new game puts its single ball exactly at BallSpawner's position.
        Assert.Equal(GameObject.Find("BallSpawner").transform.position, Balls.Single().transform.position);
    }

    [Fact]
    public void ScoopCountsHoldsAndKicksOutTheBall()
    {
        Play("enter SCOOP.OVEN", "wait 0.5");
        var ball = Balls.Single();
        Assert.Equal(1, Value("SCOOP.OVEN"));
        Assert.Same(ball, Registry.current.BallInScoop["SCOOP.OVEN"]);
        Assert.Equal(Vector3.zero, Velocity(ball));
        // This makes 1.1 seconds in the scoop, by which time the ball has been kicked out forward
        // and the scoop slot is empty.
        Run("wait 0.6");
        Assert.True(Velocity(ball).z > 0);
        Assert.Null(Registry.current.BallInScoop["SCOOP.OVEN"]);
    }

    [Fact]
    public void PlungerChargesUpAndDownAndLaunchesWithThatForce()
    {
        // With no ball on the plunger, the charge launches nothing and the ball still shows zero
        // velocity.
        Assert.Contains("balls: (0, 0, 0)", Play("press Plunge", "wait 1", "release Plunge"));
        Assert.Contains("Plunger: 50", Play("enter Plunger", "press Plunge", "wait 0.48"));
        var screen = Run("wait 0.7");
        Assert.Contains("Plunger: 82", screen); // full at the 51st frame, then 9 frames down
        Assert.True(screen.Contains("Ball Waiting ->") || screen.Contains("PRESS SPACE"));
        // Release launches the ball along z with the charge reached at that moment.
        Assert.Contains("balls: (0, 0, 28.7)", Run("release Plunge"));
    }

    [Fact]
    public void FlippersSwingWhileHeldAndBackOnRelease()
    {
        Assert.Contains("LeftFlipper -20, RightFlipper -20", Play("press LeftFlipper", "wait 0.02"));
        Assert.Contains("LeftFlipper 20, RightFlipper 20", Run("release LeftFlipper", "press RightFlipper", "wait 0.02"));
    }

    [Fact]
    public void ScoringAddsPointsOnceWithinTheCooldownAndCountsUpTheScore()
    {
        Play("wait 0.5", "hit Slingshot", "hit Slingshot", "enter SCOOP.OVEN");
        Assert.Equal(5500, Value("Points"));
        // VisiblePoints trails Points and needs up to a second to count up to it.
        Assert.True(Value("VisiblePoints") < 5500);
        Run("wait 1");
        Assert.Equal(5500, Value("VisiblePoints"));
    }

    [Fact]
    public void PopBumperClampsAndPushesTheBallAndCountsTheHit()
    {
        Play("enter Plunger", "press Plunge", "wait 0.5", "release Plunge", "leave Plunger", "hit PopBumper1");
        var ball = Balls.Single();
        var push = ball.transform.position - GameObject.Find("PopBumper1").transform.position;
        push.Normalize();
        // The expected velocity is Vector3.forward plus the unit vector from the bumper to the
        // ball, scaled by 50.
        Assert.Equal(Vector3.forward + push * 50, Velocity(ball));
        Assert.Equal(1, Value("POP.NUM_HITS"));
    }

    [Fact]
    public void DrainTakesOffAnExtraBallGivesTheNextAndEndsTheGameAfterTheThird()
    {
        PlayerPrefs.SetInt("High Score", 0);
        // The Shift click adds a second ball, so the first drain removes the extra ball and ball 1
        // goes on.
        Assert.Contains("Ball: 1", Play("press LeftShift", "click 0 0", "release LeftShift", "enter Drain", "wait 0.1"));
        Assert.Single(Balls);
        Assert.Contains("Ball: 2", Run("wait 0.5", "hit Slingshot", "enter Drain"));
        var screen = Run("enter Drain", "enter Drain");
        Assert.Contains("GAME OVER", screen);
        // The single slingshot hit scores 500, and this becomes the high score once the game ends.
        Assert.Contains("HIGH: 500", screen);
        Assert.Empty(Balls);
        Assert.Contains("PRESS 'R' TO RESTART", Run("wait 1.1"));
        // The restart prompt shows after 1.1 seconds, and the final score is back on screen a
        // second later.
        Assert.Contains("SCORE: 500", Run("wait 1"));
        Assert.Equal(500, PlayerPrefs.GetInt("High Score"));
    }

    [Fact]
    public void RestartGivesANewGameAndKeepsTheHighScore()
    {
        PlayerPrefs.SetInt("High Score", 0);
        // Restarting takes both the press and the release of R; the release comes in the next Run.
        Play("wait 0.5", "hit Slingshot", "enter Drain", "enter Drain", "enter Drain", "press R");
        var screen = Run("release R");
        Assert.Contains("Ball: 1", screen);
        Assert.Contains("SCORE: 0", screen);
        Assert.Contains("HIGH: 500", Run("enter Drain", "enter Drain", "enter Drain"));
    }

    [Fact]
    public void NudgesPushTheBallsShakeTheCameraAndTilt()
    {
        Play("press LeftShift", "click 0 0", "release LeftShift", "press NudgeLeft", "release NudgeLeft");
        // There are two balls here, and each gets the same push from one left nudge.
        Assert.All(Balls, ball => Assert.Equal(new Vector3(3, 0, 1.5f), Velocity(ball)));
        Assert.NotEqual(Vector3.zero, Camera.main.transform.localPosition);
        // These are the second to fifth nudges in all: the second gives no warning, the next two
        // warn, and the fifth tilts and ends the game.
        var screens = Enumerable.Range(0, 4).Select(_ => Run("press NudgeRight", "release NudgeRight")).ToList();
        Assert.DoesNotContain("DANGER", screens[0]);
        Assert.Contains("DANGER! ", screens[1]);
        Assert.Contains("DANGER!! ", screens[2]);
        Assert.Contains("TILT!!!!!", screens[3]);
        Assert.True(Registry.current.IsGameOver);

        Play();
        // With 10 seconds between nudges, five in a row never warn, so the warning count falls
        // away over time.
        Assert.All(Enumerable.Range(0, 5), _ => Assert.DoesNotContain("DANGER", Run("press NudgeLeft", "release NudgeLeft", "wait 10")));
    }

    [Fact]
    public void LightsAreDarkLitOrBlinkingByTheirRegistryValue()
    {
        Assert.False(Lit(Play(), "MEAT-M"));
        Assert.True(Lit(Run("hit MEAT-M", "wait 1"), "MEAT-M"));
        Run("hit LOOP.RIGHT");
        // Samples are taken 0.1 seconds apart, and the arrow must be seen both lit and dark, so it
        // is blinking rather than steady.
        var blinks = Enumerable.Range(0, 4).Select(_ => Lit(Run("wait 0.1"), "Arrow-Left-Ramp")).ToList();
        Assert.Contains(true, blinks);
        Assert.Contains(false, blinks);
        Assert.False(Lit(Run("hit RAMP.LEFT", "wait 0.3"), "Arrow-Left-Ramp"));
    }

    [Fact]
    public void SuperSoupStartsOnThreeShotsEachRampPaysTheJackpotAndEnds()
    {
        Play(SuperSoupShots[..^1]);
        Assert.Equal(0, Value("MODE.SUPER_SOUP"));
        Run(SuperSoupShots[^1]);
        Assert.Equal(2, Value("MODE.SUPER_SOUP.INDICATOR"));
        long points = Value("Points");
        Run("hit PopBumper1");
        // During Super Soup a pop bumper hit pays 20 times its 100 points.
        Assert.Equal(points + 20 * 100, Value("Points"));
        Run(Times(9, "hit PopBumper2"));
        // Nine more hits make ten: 10 × 2,000 in hit points, plus a 1,000,000 jackpot.
        Assert.Equal(points + 10 * 20 * 100 + 1000000, Value("Points"));
        Assert.True(GameObject.Find("Jackpot").GetComponent<AudioSource>().isPlaying);
        Run("wait 60");
        Assert.Equal(1, Value("MODE.SUPER_SOUP.INDICATOR"));
        Assert.Equal(1, Value("POP.POINT_MULTIPLIER"));
        // Once the mode is finished, the same six shots do not start it again.
        Run(SuperSoupShots);
        Assert.Equal(0, Value("MODE.SUPER_SOUP"));
    }

    [Fact]
    public void SaltStartsOnTheLeftRampAfterTheLoopAndMultipliesTheLoop()
    {
        Play("hit RAMP.LEFT");
        Assert.Equal(0, Value("MODE.SALT"));
        Run("hit LOOP.RIGHT", "hit RAMP.LEFT");
        Assert.Equal(2, Value("MODE.SALT.INDICATOR"));
        long points = Value("Points");
        Run("hit LOOP.RIGHT");
        // During Salt the loop pays 250 × 1000 points.
        Assert.Equal(points + 250 * 1000, Value("Points"));
        Run("wait 30");
        Assert.Equal(1, Value("MODE.SALT.INDICATOR"));
        Assert.Equal(1, Value("SALT.MULT"));

        // The second Salt is only 25 seconds old when checked, while the first started 35 seconds
        // earlier, past the 30 seconds after which Salt ends.
        Play("hit LOOP.RIGHT", "hit RAMP.LEFT", "enter Drain", "wait 10", "hit LOOP.RIGHT", "hit RAMP.LEFT", "wait 25");
        Assert.Equal(250, Value("SALT.MULT")); // the first ball's timer is gone with it
    }

    [Fact]
    public void MeatpieStartsOnAllSevenTargetsAndMultipliesTheScoops()
    {
        Play(MeatpieTargets[..6]);
        Assert.Equal(0, Value("MODE.MEATPIE"));
        Run(MeatpieTargets[6]);
        Assert.Equal(2, Value("MODE.MEATPIE.INDICATOR"));
        long points = Value("Points");
        Run("enter SCOOP.SINK");
        // During Meatpie the sink scoop pays 25 × 5000 points.
        Assert.Equal(points + 25 * 5000, Value("Points"));
        Run("wait 30");
        Assert.Equal(1, Value("MODE.MEATPIE.INDICATOR"));
        // When the mode ends, the Meatpie targets are cleared.
        Assert.Equal(0, Value("MEAT-M"));
    }

    [Fact]
    public void SinkLocksTheSecondBallAndStartsQuickballOnTheThird()
    {
        // The second sink entry locks the ball, so CLOGGED is lit and no ball is left on the
        // table.
        Assert.True(Lit(Play("enter SCOOP.SINK", "wait 1.5", "enter SCOOP.SINK", "wait 0.1"), "CLOGGED"));
        Assert.Empty(Balls);
        Run("wait 1");
        Assert.Equal(new Vector3(0, 0, 35), Velocity(Balls.Single()));
        Run("enter SCOOP.SINK", "wait 3");
        Assert.Equal(2, Balls.Length);
        long points = Value("Points");
        Run("hit RAMP.LEFT");
        // During Quickball the left ramp pays double its 1000 points, and draining back to one
        // ball ends the mode and resets the global multiplier.
        Assert.Equal(points + 2 * 1000, Value("Points"));
        Run("enter Drain");
        Assert.Equal(0, Value("MODE.SINK_QUICKBALL"));
        Assert.Equal(1, Value("GlobalPointMult"));
    }

    [Fact]
    public void MeatballMultiballLocksThreeBallsAndMultipliesTheRampsUntilOneIsLeft()
    {
        Play(LightLock[..^2]);
        Assert.Equal(0, Value("LOCK"));
        Run(LightLock[^2..]);
        Assert.Equal(2, Value("LOCK"));
        Run(LockThreeBalls);
        Assert.Equal(1, Value("MODE.MEATBALL_MULTIBALL"));
        Run("wait 4");
        Assert.Equal(3, Balls.Length);
        long points = Value("Points");
        Run("hit RAMP.LEFT");
        // During multiball the left ramp pays 20 × 1000 points.
        Assert.Equal(points + 20 * 1000, Value("Points"));
        Run("enter Drain", "enter Drain");
        Assert.Equal(1, Value("MODE.MEATBALL_MULTIBALL.INDICATOR"));
        Assert.Equal(1, Value("MULT.RAMP.LEFT"));
        // Lighting the lock again and entering the oven locks one ball but does not restart the
        // mode.
        Run([.. LightLock, "enter SCOOP.OVEN"]);
        Assert.Equal(0, Value("MODE.MEATBALL_MULTIBALL"));
        Assert.Equal(1, Value("MEATBALL.LOCKED"));
    }

    [Fact]
    public void WizardStartsAtTheOvenOnceAllFourModesAreDoneAndEndsWithOneBallLeft()
    {
        // One game that runs the meatball multiball, Super Soup, Salt and Meatpie in turn.
        Play([.. LightLock, .. LockThreeBalls, "wait 4", "enter Drain", "enter Drain", .. SuperSoupShots, "hit LOOP.RIGHT", "hit RAMP.LEFT", .. MeatpieTargets]);
        Assert.Equal(0, Value("MODE.WIZARD.INDICATOR"));
        // The wizard indicator goes from 0 to 1 only after this 60 second wait; an oven entry then
        // starts the mode with four balls.
        Run("wait 60");
        Assert.Equal(1, Value("MODE.WIZARD.INDICATOR"));
        Run("enter SCOOP.OVEN", "wait 8");
        Assert.Equal(2, Value("MODE.WIZARD.INDICATOR"));
        Assert.Equal(4, Balls.Length);
        long points = Value("Points");
        Run("hit RAMP.RIGHT");
        Assert.Equal(points + 10 * 20 * 1000, Value("Points"));
        // Draining three of the four balls ends the wizard, clears the Salt indicator and resets
        // the multiplier.
        Run("enter Drain", "enter Drain", "enter Drain");
        Assert.Equal(0, Value("MODE.WIZARD"));
        Assert.Equal(0, Value("MODE.SALT.INDICATOR"));
        Assert.Equal(1, Value("GlobalPointMult"));
    }

    [Fact]
    public void ShiftMiddleClickSpawnsABallWhereClicked()
    {
        // Without Shift, the click spawns no ball.
        Play("click 1 2");
        Assert.Single(Balls);
        Run("press LeftShift", "click 1 2", "release LeftShift");
        // The new ball sits at the clicked x and z, at the height the test expects.
        Assert.Equal(new Vector3(1, .0015f * .9f, 2), Balls[1].transform.position);
        Assert.Equal(2, Value("BallsInPlay"));
    }

    [Fact]
    public void BallTesterShootsBallsAtIntervalsAndRemovesThemAfterTheirLifeSpan()
    {
        // Scene 1 shoots one ball along z at 30, a second after 1.1 seconds, and removes the first
        // by 3.1 seconds.
        Play("load 1");
        var first = Balls.Single();
        Assert.Equal(new Vector3(0, 0, 30), Velocity(first));
        Run("wait 1.1");
        Assert.Equal(2, Balls.Length);
        Run("wait 2");
        // The check is == null because a destroyed Unity object compares equal to null.
        Assert.True(first == null);
    }
}
