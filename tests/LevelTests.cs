/*
 * Checks the end of a level and what follows it: the tunnel and level-complete panel after the
 * song, the result panel with its interstitial ad, restarting and returning to the menu, and the
 * track and star progress driven by NextTrack.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void SongEndBringsTheTunnelAndTheLevelComplete()
    {
        // The song lasts 10.5 s; the tunnel comes 0.7 s later under the moving world.
        Run("wait 11.1");
        // At 11.1 s, 0.6 s past the song's end, the tunnel is not there yet; 0.2 s more takes it
        // past the 0.7 s mark.
        Assert.Null(Host.Find("Tunnel(Clone)"));
        Run("wait 0.2");
        Assert.Same(Host.Find("World").transform, Host.Find("Tunnel(Clone)").transform.parent);
        Assert.False(Active("LevelComplete"));
        Run("wait 1.5");
        // By about 12.8 s the level-complete panel is up, and the world, trees and generator have
        // stopped.
        Assert.True(Active("LevelComplete"));
        Assert.False(Get<moverOBJ>("World").enabled);
        Assert.False(Get<ManageTreee>("Tree1").enabled);
        Assert.False(Get<GenerateManager>("World").enabled);
        Assert.Contains("finish", Get<Animator>("Player").triggers);
    }

    [Fact]
    public void ResultShowsScoreStarsAndAnInterstitialOnceTheDelayHasPassed()
    {
        Get<Logic>("Logic").delay_before_first_interstitial = 20;
        // With the first-interstitial delay at 20 s and about 13 s played, the first ShowResult
        // records no ad; at 5 s the next click records the show and its finish.
        Run("wait 0.02", "enter Hole Car", "click MusicalGenerate NextTrack", "wait 13", "click LevelComplete ShowResult");
        Assert.False(Active("LevelComplete"));
        Assert.True(Active("ResultPanel"));
        Assert.Equal("1", TextOf("ResultScore"));
        Assert.Equal("0", TextOf("ResultStars"));
        Assert.Empty(Events);
        Get<Logic>("Logic").delay_before_first_interstitial = 5;
        Run("click LevelComplete ShowResult");
        Assert.Equal(new[] {"fullads_show", "fullads_finish"}, Events.Select(e => e.name));
    }

    [Fact]
    public void RestartLoadsTheSceneAnewAndTheMenuResetsTheTimeScale()
    {
        var logic = Get<Logic>("Logic");
        Run("wait 0.02", "enter Hole Car", "click LevelComplete RestartLvl", "wait 0.02");
        // Reloading builds a new Logic, and the static score starts again at 0.
        Assert.NotSame(logic, Get<Logic>("Logic"));
        Assert.Equal(0, Logic.score);
        Assert.Equal("0", TextOf("ScoreText"));
        // A crash stops time, so the menu must set the time scale back to 1.
        Run("hit Player Car(Clone)", "click Player LoadScene");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.False(Active("GameOverPanel"));
    }

    [Fact]
    public void NextTrackLightsTheNextStarAndUnmutesTheNextTrackUpToTheLast()
    {
        var tracks = Host.Find("Music").GetComponents<AudioSource>();
        Run("wait 0.02", "click MusicalGenerate NextTrack");
        Assert.Equal(new[] {true, false, false}, new[] {Active("Star1"), Active("Star2"), Active("Star3")});
        // After one NextTrack only Star1 is lit and just the third music source is unmuted; the
        // third call reaches the last track with every source unmuted.
        Assert.Equal(new[] {false, false, true}, tracks.Select(t => t.mute));
        Run("click MusicalGenerate NextTrack", "click MusicalGenerate NextTrack");
        Assert.True(Active("Star3"));
        Assert.Equal(2, MusicalGenerate.currentTrack);
        Assert.All(tracks, t => Assert.False(t.mute));
    }
}
