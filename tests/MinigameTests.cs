/*
 * Drives the minigame through the Game helper's text commands and inspects live objects between
 * commands: Player.instance, the MinigameMaster, and obstacles and pickups found by tag. Each test
 * begins from a fresh game, either at a chosen HQ level through Game.StartMinigame or through the
 * first week's tutorial. The tests check that an obstacle ends a run and its total reaches the
 * stock, that jumps clear obstacles, how pickups score, that the timer's end is handled once, and
 * the slow-motion jump lesson.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MinigameTests
{
    static Player player => Player.instance;
    static MinigameMaster master => Object.FindObjectOfType<MinigameMaster>();

    /// <summary>
    /// Returns the nearest object tagged Obstacle that carries an Obstacle component and is still
    /// ahead of the player, with a larger x. It returns null when there is none.
    /// </summary>
    static GameObject NextObstacle() =>
        GameObject.FindGameObjectsWithTag("Obstacle").Where(o => o.GetComponent<Obstacle>() != null && o.transform.position.x > player.transform.position.x)
            .OrderBy(o => o.transform.position.x).FirstOrDefault();

    /// <summary>Runs frames until the next obstacle is this close in front of the player.</summary>
    static GameObject WaitForObstacle(float distance)
    {
        // Each 0.02-second wait is one frame at the player loop's fixed frame time, so 500 polls
        // give the obstacle 10 game seconds at timeScale 1 to arrive.
        for (int frame = 0; frame < 500; frame++)
        {
            GameObject obstacle = NextObstacle();
            if (obstacle != null && obstacle.transform.position.x - player.transform.position.x <= distance) return obstacle;
            Game.Run("wait 0.02");
        }
        throw new Xunit.Sdk.XunitException("no obstacle came");
    }

    [Fact]
    public void ARunEndsOnAnObstacleAndItsTotalGoesToTheStock()
    {
        Game.StartMinigame(3);
        string screen = Game.Screen;
        Assert.Contains("== Minigame ==", screen);
        Assert.Contains("StartScreen/StartButton/Label: Start", screen);
        // At HQ level 3 the log must report a multiplier of 20. The last pickup test expects 10 at
        // HQ level -1.
        Assert.Contains("log: Set product multiplier to: 20", screen);
        screen = Game.Run("click StartButton", "wait 1");
        Assert.DoesNotContain("StartScreen", screen);
        Assert.Contains("Canvas/Timer: 28", screen);

        GameObject obstacle = WaitForObstacle(6);
        Assert.Contains("spawn", Game.Get<Animator>("Pipe").triggers);
        float x = obstacle.transform.position.x;
        Game.Run("wait 0.1");
        // In 0.1 seconds the obstacle must move 0.7 units left, which is 7 units a second, checked
        // to one decimal place.
        Assert.Equal(x - 0.7f, obstacle.transform.position.x, 1);

        float ground = player.transform.position.y;
        Game.Run("press JumpButton", "wait 0.3", "release JumpButton");
        // A 0.3-second press must lift the player more than 2 units. After 1.2 more seconds the
        // player must be back on the starting height.
        Assert.True(player.transform.position.y > ground + 2);
        Assert.False(player.grounded);
        Game.Run("wait 1.2");
        Assert.True(player.grounded);
        Assert.Equal(ground, player.transform.position.y, 1);

        // With no jump, an obstacle within 0.9 units must kill the player within two more frames.
        WaitForObstacle(0.9f);
        Game.Run("wait 0.04");
        Assert.False(player.isAlive);
        Assert.Contains("Die", player.myAnim.triggers);
        // The end screen must be absent 2.4 seconds after the death and present 0.2 seconds later.
        Assert.DoesNotContain("EndScreen", Game.Run("wait 2.4"));
        screen = Game.Run("wait 0.2");
        int seconds = (int)System.Math.Truncate(30 - master.timeRemaining);
        int collected = master.GetPickupCount() * 20;
        Assert.Contains($"EndScreen/TimeScore: {master.GetTimeSurvived()} seconds", screen);
        // The 600 equals ScoreManager.production, which StartMinigame sets to 3 × 200. The total
        // adds each product pickup at the multiplier of 20.
        Assert.Contains("EndScreen/WeeklyProduction: 600", screen);
        Assert.Contains($"EndScreen/ProductsCollected: {collected}", screen);
        Assert.Contains($"EndScreen/TotalEarned: {600 + collected}", screen);
        Assert.Null(Game.Find("JumpButton"));

        screen = Game.Run("click Continue", "wait 1.2");
        Assert.Contains("== _worldmap ==", screen);
        Assert.Equal(600 + collected, ScoreManager.products);
        Assert.Contains($"Header/Products: {600 + collected}", screen);
    }

    [Fact]
    public void AJumpInTimeClearsTheObstacleAndNoJumpDoesNot()
    {
        Game.StartMinigame(1);
        Game.Run("click StartButton");
        // The test jumps once the obstacle is within 2.2 units, then runs frames until the
        // obstacle is 1.2 units behind the player or gone.
        GameObject obstacle = WaitForObstacle(2.2f);
        Game.Run("press JumpButton", "wait 0.2", "release JumpButton");
        while (obstacle != null && obstacle.transform.position.x > player.transform.position.x - 1.2f) Game.Run("wait 0.02");
        Assert.True(player.isAlive);

        // The next obstacle gets no jump, so reaching within 0.5 units must end the run within 0.1
        // seconds.
        GameObject next = WaitForObstacle(0.5f);
        Game.Run("wait 0.1");
        Assert.False(player.isAlive);
    }

    [Fact]
    public void ProductPickupsCountTimesTheMultiplierAndTimePickupsAddFiveSeconds()
    {
        Game.StartMinigame(3);
        Game.Run("click StartButton");
        PickupSpawner spawner = Object.FindObjectOfType<PickupSpawner>();
        // The pickup appears right on the player, yet the count must still be 0 after 0.1 seconds
        // and reach 1 only within the following second.
        Object.Instantiate(spawner.productPickup, player.transform.position, Quaternion.identity);
        Game.Run("wait 0.1");
        Assert.Equal(0, master.GetPickupCount());
        string screen = Game.Run("wait 1");
        Assert.Equal(1, master.GetPickupCount());
        Assert.Contains("Canvas/Pickups: 20", screen);
        Assert.Contains("Canvas/ProductPickupText: +", screen);

        float remaining = master.timeRemaining;
        Object.Instantiate(spawner.timePickup, player.transform.position, Quaternion.identity);
        screen = Game.Run("wait 0.04");
        // The 5 added seconds, less the two 0.02-second frames that ticked away, are compared to
        // two decimal places.
        Assert.Equal(remaining + 5 - 0.04f, master.timeRemaining, 2);
        Assert.Contains("Canvas/ExtraTimeText: +5", screen);
        // The "+5" text must still show 1.54 seconds after the pickup and be gone by 3.04 seconds.
        Assert.Contains("ExtraTimeText", Game.Run("wait 1.5"));
        Assert.DoesNotContain("ExtraTimeText", Game.Run("wait 1.5"));
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("TimePickup"), p => !p.GetComponent<Collider2D>().enabled);

        // This restarts the whole game, because StartMinigame always begins from Game.Start.
        Game.StartMinigame(-1);
        Assert.Equal(10, master.productPickupMultiplier);
    }

    [Fact]
    public void TheTimersEndRunsEndGameOnce()
    {
        Game.StartMinigame(2);
        Game.Run("click StartButton");
        // The remaining time is set below one wait so that the timer runs out inside the next 0.2
        // seconds. The extra 3 seconds then show that "Die" was triggered only once.
        master.timeRemaining = 0.1f;
        Animator animator = player.myAnim;
        string screen = Game.Run("wait 0.2");
        Assert.False(master.GameIsRunning());
        // 400 is the production StartMinigame sets for HQ level 2, 2 × 200.
        Assert.Contains("EndScreen/WeeklyProduction: 400", screen);
        Game.Run("wait 3");
        Assert.Single(animator.triggers, "Die");
        Assert.True(Game.Find("EndScreen").activeSelf);
    }

    [Fact]
    public void TheFirstMinigameTeachesTheJumpInSlowMotion()
    {
        Game.Start();
        Game.Run(Game.OpeningDialogue);
        Game.Run("click HQButton", "click Update");
        Game.Dialogue();
        string screen = Game.Run("click NextWeekButton", "wait 1.5");
        Assert.Contains("== Minigame ==", screen);
        Assert.Equal(2, ScoreManager.week);
        Assert.DoesNotContain("StartScreen", screen);
        Assert.Equal(new[] { "mgTutorial line 1", "mgTutorial line 2" }, Game.Dialogue());
        Assert.True(master.GameIsRunning());
        // The lesson must keep normal speed 0.3 seconds into the run and drop to 0.1 by 0.5
        // seconds. Pressing jump must restore 1 and remove the hand without changing
        // fixedDeltaTime.
        Game.Run("wait 0.3");
        Assert.Equal(1f, Time.timeScale);
        Game.Run("wait 0.2");
        Assert.Equal(0.1f, Time.timeScale);
        Assert.NotNull(Game.Find("TutorialHand"));
        Game.Run("press JumpButton");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Game.Find("TutorialHand"));
        Assert.Equal(0.02f, Time.fixedDeltaTime);
    }
}
