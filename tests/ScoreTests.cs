/*
 * Checks scoring by swallowing vehicles into the hole: points and the +N label at the stored
 * level, hole growth and vibration, stars from the share of beats eaten, and the frenzy a long
 * combo starts. Eat sends one Car into the hole per count.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class ScoreTests : GameTest
{
    static void Eat(int cars)
    {
        for (var i = 0; i < cars; i++)
        {
            Run("enter Hole Car");
        }
    }

    [Fact]
    public void SwallowedVehiclesScoreByLevelGrowTheHoleAndVibrateWhenOn()
    {
        Run("pref activelvl 2", "wait 0.02");
        var car = Host.Find("Car(Clone)");
        // The vibration stub prints its requests, so standard output is captured here and restored
        // in finally for the tests that follow.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            Run("enter Hole Car(Clone)");
            Assert.Contains("vibrate 50 ms", output.ToString());
            Run("pref vibrate 1", "enter Hole Motor");
            // With vibrate pref 0 the first swallow asks for 50 ms; after pref vibrate 1 the Motor
            // adds no request, leaving one occurrence in the output.
            Assert.Equal(1, output.ToString().Split("vibrate").Length - 1);
        }
        finally
        {
            Console.SetOut(console);
        }

        // At level 2 the two vehicles bring the score to 6 and the combo to x2.
        Assert.Equal("6", TextOf("ScoreText"));
        Assert.Equal("+3", Get<TextMesh>("PlusOne").text);
        Assert.Equal("x2", TextOf("Combo"));
        Assert.True(Active("Combo"));
        Assert.Equal(0.42f, Host.Find("Hole").transform.localScale.x, 3);
        Assert.NotEmpty(Get<Animator>("CoinFly").triggers);
        // The swallowed car is switched off, while the Motor stays active about a second longer.
        Assert.False(car.activeSelf);
        Run("wait 0.9");
        Assert.True(Active("Motor"));
        Run("wait 0.2");
        Assert.False(Active("Motor"));
    }

    [Fact]
    public void StarsFollowTheShareOfBeatsEaten()
    {
        // A phone whose locale writes decimals with a comma reads the thresholds the same.
        var culture = CultureInfo.CurrentCulture;
        // Only the first step runs under the comma culture, which is put back right after it.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Run("wait 0.02");
        CultureInfo.CurrentCulture = culture;
        // 12 beats; thresholds 0.3, 0.6 and 0.9 are passed at 4, 8 and 11 cars. A motorbike does not count.
        Eat(3);
        Run("enter Hole Motor");
        Assert.Equal(0, Logic.star);
        Eat(1);
        // 4 of 12 is 0.33, past 0.3.
        Assert.Equal(1, Logic.star);
        Assert.True(Active("Star1"));
        Eat(4);
        Assert.Equal(2, Logic.star);
        Eat(2);
        // 10 of 12 is 0.83, still under 0.9; the 11th car makes 0.92.
        Assert.Equal(2, Logic.star);
        Eat(1);
        Assert.Equal(3, Logic.star);
        Assert.True(Active("Star3"));
    }

    [Fact]
    public void FrenzyStartsOnceAtTheComboThresholdAndEndsAfterFrenzyTime()
    {
        var player = Get<PlayerMovement>("Player");
        var world = Get<moverOBJ>("World");
        Run("wait 0.02");
        Eat(14);
        Assert.False(player.NoCollision);
        Assert.Equal(-0.04f, world.mySpeed.z);
        // The 15th swallow starts frenzy: collisions off, both Run flags set and the world speed
        // going from -0.04 to -0.1.
        Eat(1);
        Assert.True(player.NoCollision);
        Assert.True(Get<Animator>("Player").GetBool("Run"));
        Assert.True(Get<Animator>("Hole").GetBool("Run"));
        Assert.Equal(-0.1f, world.mySpeed.z);
        // No crash during frenzy; eating on does not start a second one.
        Run("hit Player Car", "wait 4", "enter Hole Car", "wait 3.9");
        // Frenzy still holds 7.92 s after it began and is over at 8.12 s, so the swallow at 4 s
        // did not extend it; the combo count is reset as well.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(player.NoCollision);
        Run("wait 0.2");
        Assert.False(player.NoCollision);
        Assert.False(Get<Animator>("Player").GetBool("Run"));
        Assert.Equal(-0.04f, world.mySpeed.z);
        Assert.Equal(0, Get<ScoreIdentifier>("Hole").comboCount);
        // Eight more seconds bring no second frenzy.
        Run("wait 8");
        Assert.Equal(-0.04f, world.mySpeed.z);
    }
}
