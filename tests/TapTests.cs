/*
 * Checks the tap-controlled car: taps steer the car and hole together, a crash freezes the road
 * until Countinue, and coin pickups add to the stored total.
 */
using UnityEngine;
using Xunit;

public class TapTests : GameTest
{
    [Fact]
    public void TapsSteerCarAndHoleToThatSide()
    {
        var car = Get<Animator>("TapPlayer");
        var hole = Get<Animator>("Hole");
        Run("wait 0.02", "tap right", "wait 0.02");
        // A tap sets that side's trigger, r or l, on both the car and the hole.
        Assert.Equal(new[] {"r", "r"}, new[] {string.Join(",", car.triggers), string.Join(",", hole.triggers)});
        Run("tap left", "wait 0.02");
        Assert.Equal(new[] {"l", "l"}, new[] {string.Join(",", car.triggers), string.Join(",", hole.triggers)});
        // After a crash a right tap no longer steers the car.
        Run("hit TapPlayer Car", "tap right", "wait 0.02");
        Assert.Equal("l", string.Join(",", car.triggers));
    }

    [Fact]
    public void CrashFreezesTheRoadAndCountinueRevivesIt()
    {
        // Unlike for the Player car, a Truck does not end this run; a Car(Clone) does.
        Run("wait 0.02", "hit TapPlayer Truck");
        Assert.Equal(1f, Time.timeScale);
        var car = Host.Find("Car(Clone)");
        Run("hit TapPlayer Car(Clone)");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Get<parolox>("Road").enabled);
        Assert.True(Active("GameOverPanel"));
        Assert.True(Logic.lost);
        Run("click TapPlayer Countinue");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Get<parolox>("Road").enabled);
        Assert.False(Active("GameOverPanel"));
        // Countinue also removes the car that was hit from the objects in play.
        Assert.DoesNotContain(car, PlayerLoop.objects);
        Assert.True(Get<AudioSource>("Music").isPlaying);
    }

    [Fact]
    public void CountinueKeepsTheMusicOffWithSoundOff()
    {
        Run("pref sound 1", "wait 0.02", "hit TapPlayer Car(Clone)", "click TapPlayer Countinue");
        Assert.False(Get<AudioSource>("Music").isPlaying);
    }

    [Fact]
    public void OnlyCoinsAddToTheCoinTotal()
    {
        Run("wait 0.02", "enter TapPlayer Coin", "enter TapPlayer Car", "enter TapPlayer Coin");
        // Two coins count; the car between them adds nothing.
        Assert.Equal(2, PlayerPrefs.GetInt("coin"));
        Assert.Equal("2", TextOf("CoinText"));
    }
}
