/*
 * Exercises the player car: easing toward the hole and leaning while off it, crashes and what they
 * report, the rewarded-ad revive with its grace period, the time scale each difficulty resumes at,
 * coin counting and periodic lane switching.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    static float RotationY => Host.Find("Player").transform.rotation.eulerAngles.y;

    [Fact]
    public void CarEasesTowardTheHoleLeaningOffItAndLeavesSquares()
    {
        // After leaving the hole and moving it to x 1, the car has only partly closed the gap 0.1
        // s later and leans a full 20 degrees.
        Run("wait 0.02", "enter Hole PlayerBody", "wait 0.02", "exit Hole PlayerBody", "move Hole 1", "wait 0.1");
        Assert.InRange(X("Player"), 0.2f, 0.4f);
        Assert.Equal(20f, RotationY);
        // Squares appear only while the car is off the hole: their count must grow over 0.5 s off
        // it and then hold once it is back over the hole.
        var squares = ActiveCount("Square(Clone)");
        Assert.True(squares > 0);
        Run("wait 0.5");
        Assert.True(ActiveCount("Square(Clone)") > squares);
        squares = ActiveCount("Square(Clone)");
        Run("enter Hole PlayerBody", "wait 1");
        Assert.InRange(RotationY, -3f, 2.5f);
        Assert.Equal(squares, ActiveCount("Square(Clone)"));
        Run("exit Hole PlayerBody", "move Hole -1", "wait 1");
        Assert.Equal(-20f, RotationY);
    }

    [Fact]
    public void CrashEndsTheRunAndReportsIt()
    {
        // One car eaten gives score 1, which becomes the stored best and the game-over score; the
        // crash sends exactly one song_fail event.
        Run("wait 0.02", "enter Hole Car", "wait 2", "hit Player Car(Clone)");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("Explosion"));
        Assert.True(Active("GameOverPanel"));
        Assert.True(Get<AudioSource>("CrashSound").isPlaying);
        Assert.False(Get<AudioSource>("Music").isPlaying);
        Assert.False(Get<moverOBJ>("World").enabled);
        Assert.False(Active("Combo"));
        Assert.Equal("gameover", Get<UiManager>("UiManager").gameState);
        Assert.Equal(1, PlayerPrefs.GetInt("best"));
        Assert.Equal("1", TextOf("OverScoreText"));
        var (name, parameters) = Events.Single();
        Assert.Equal("song_fail", name);
        Assert.Equal(19, parameters["progress"]);
        Assert.Equal(1, parameters["score"]);
        Assert.Equal("obstacles", parameters["challenge"]);
        Assert.Equal("Car(Clone)", parameters["obstacle"]);
    }

    [Fact]
    public void OnlyObstaclesAndMotorbikesEndTheRunAndTheCrashIsSilentWithSoundOff()
    {
        // Sound pref 1 means sound off. A coin hit and a direct GameOver click leave time running
        // and send nothing; here only the Truck ends the run.
        Run("pref sound 1", "wait 0.02", "hit Player Coin", "click Player GameOver");
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Events);
        Run("hit Player Truck");
        Assert.Equal(0f, Time.timeScale);
        // After reviving, a Motor hit ends the run again and its event names Motor as the
        // challenge, while the crash sound stays silent.
        Run("click Player ShowAd", "wait 2", "hit Player Motor");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Motor", Events.Last().parameters["challenge"]);
        Assert.False(Get<AudioSource>("CrashSound").isPlaying);
    }

    [Fact]
    public void RewardedAdRevivesTheRunWithAGrace()
    {
        Run("wait 2", "hit Player Car(Clone)", "click Player ShowAd");
        Assert.Equal(new[] {"song_fail", "videoads_show", "videoads_finish"}, Events.Select(e => e.name));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("GameOverPanel"));
        Assert.False(Active("DieParticle"));
        Assert.Equal("play", Get<UiManager>("UiManager").gameState);
        // The world and music resume only on a later frame, and the hidden body marks the grace
        // period.
        Run("wait 0.05");
        Assert.True(Get<moverOBJ>("World").enabled);
        Assert.True(Get<AudioSource>("Music").isPlaying);
        Assert.False(Get<MeshRenderer>("PlayerBody").enabled);
        Run("wait 0.1", "hit Player Car(Clone)");
        // During grace a car hit leaves time running, and collisions between layers 12 and 9 are
        // ignored.
        Assert.True(Physics.GetIgnoreLayerCollision(12, 9));
        Assert.Equal(1f, Time.timeScale);
        // About 1.75 s after the ad the grace is over: the body shows, the layers collide again
        // and the next hit ends the run.
        Run("wait 1.6");
        Assert.True(Get<MeshRenderer>("PlayerBody").enabled);
        Assert.False(Physics.GetIgnoreLayerCollision(12, 9));
        Run("hit Player Car(Clone)");
        Assert.Equal(0f, Time.timeScale);
    }

    [Theory]
    [InlineData("normal", 1f)]
    [InlineData("hard", 1.2f)]
    [InlineData("hell", 1.5f)]
    [InlineData("easy", 0f)]
    public void ContinueSetsTheTimeScaleOfTheDifficulty(string difficulty, float timeScale)
    {
        // The stored difficulty picks the time scale set on continue; with this data, easy leaves
        // it at 0.
        Run("pref activedifficulty " + difficulty, "wait 0.02", "hit Player Car(Clone)", "click Player ShowAd");
        Assert.Equal(timeScale, Time.timeScale);
    }

    [Fact]
    public void CoinsCountForTheSessionAndAreSentAsCurrency()
    {
        Run("wait 0.02", "enter Player Coin", "enter Player Car");
        Assert.Contains("collect", Get<Animator>("Coin").triggers);
        // Only the coin counts toward sessionCoins; the car entering the player adds nothing.
        Assert.Equal(1, PlayerPrefs.GetInt("sessionCoins"));
        Run("hit Player Car(Clone)");
        Assert.Equal(1, Events.Single().parameters["currency"]);
    }

    [Theory]
    [InlineData("Player")]
    [InlineData("TapPlayer")]
    public void SwitchLineTriggersALaneChangeEveryTwoToThreeSeconds(string car)
    {
        var animator = Get<Animator>(car);
        Run("wait 0.02", "click " + car + " SwitchLine");
        // SwitchLine fires one lane trigger, 1 or 2, at once; with the list cleared, none follows
        // within 1.9 s and one more comes by 3.0 s.
        Assert.Single(animator.triggers, t => t == "1" || t == "2");
        animator.triggers.Clear();
        Run("wait 1.9");
        Assert.Empty(animator.triggers);
        Run("wait 1.1");
        Assert.Single(animator.triggers, t => t == "1" || t == "2");
    }
}
