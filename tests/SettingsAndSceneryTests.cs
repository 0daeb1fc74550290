/*
 * Covers the sound and vibration toggles, whose stored values survive a scene reload and drive the
 * icons and music, and the scenery: the moving world, recycled trees and the scrolling road.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsAndSceneryTests : GameTest
{
    static string Sprite(string icon) => Get<Image>(icon).sprite.name;

    [Fact]
    public void SoundAndVibrationToggleAndTheirIconsFollowTheStoredValues()
    {
        var music = Host.Find("Music").GetComponents<AudioSource>();
        Run("wait 0.02", "click Settings setSound", "click Settings SetVibrate");
        // Each toggle stores 1 for off; the icons switch to their Off sprites and every music
        // source stops.
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("sound"), PlayerPrefs.GetInt("vibrate")));
        Assert.Equal(new[] {"SoundOff", "VibrateOff"}, new[] {Sprite("SoundIcon"), Sprite("VibrateIcon")});
        Assert.All(music, t => Assert.False(t.isPlaying));
        Run("click Player LoadScene", "wait 0.02");
        Assert.Equal(new[] {"SoundOff", "VibrateOff"}, new[] {Sprite("SoundIcon"), Sprite("VibrateIcon")});
        Assert.False(Get<AudioSource>("Music").isPlaying);
        Run("click Settings setSound", "click Settings SetVibrate");
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("sound"), PlayerPrefs.GetInt("vibrate")));
        Assert.Equal(new[] {"SoundOn", "VibrateOn"}, new[] {Sprite("SoundIcon"), Sprite("VibrateIcon")});
        Assert.All(Host.Find("Music").GetComponents<AudioSource>(), t => Assert.True(t.isPlaying));
    }

    [Fact]
    public void SceneryMovesRecyclesPastEndZAndTheRoadScrolls()
    {
        var world = Host.Find("World");
        // An Animator added to World shows that enabling or disabling moverOBJ does the same to
        // it.
        var animator = world.AddComponent<Animator>();
        Run("wait 1");
        // Sixty frames at -0.04 move the world to -2.4 in one second, and the road offset gains
        // -0.08 per frame.
        Assert.Equal(-2.4f, world.transform.position.z, 2);
        Assert.Equal(-0.08f * 60, Get<parolox>("Road").renderer.sharedMaterial.GetTextureOffset("_MainTex").y, 2);
        // Exactly one of the two Tree1 variants is shown, both before and after recycling.
        Assert.Equal(1, new[] {"Tree1A", "Tree1B"}.Count(Active));
        // Tree1 starts at z 5 and passes endZ -2 after about 2.9 s, then jumps to newZ 10.
        Run("wait 1.8");
        Assert.InRange(Host.Find("Tree1").transform.position.z, -2f, 0f);
        Run("wait 0.2");
        Assert.InRange(Host.Find("Tree1").transform.position.z, 9.5f, 10f);
        Assert.Equal(1, new[] {"Tree1A", "Tree1B"}.Count(Active));
        Get<moverOBJ>("World").enabled = false;
        Assert.False(animator.enabled);
        Run("wait 1");
        // Three seconds of movement put the world at -7.2; with moverOBJ off it stays there.
        Assert.Equal(-7.2f, world.transform.position.z, 1);
        Get<moverOBJ>("World").enabled = true;
        Assert.True(animator.enabled);
    }
}
