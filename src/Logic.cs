/*
 * Runs one level. Awake sets the remote-config defaults, and Unity runs it before any Start reads
 * them. Start resets the static score, star and lost flag, starts the generator, plays the music
 * tracks and schedules the tunnel for when the main clip ends. Update shows playback on the
 * progress bar, and ShowResult prints the static score and star.
 */
using System.Collections.Generic;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's controller: starts the song's traffic and music, tracks progress and shows the
/// level-complete and result panels.
/// </summary>
public class Logic : MonoBehaviour
{
    /// <summary>
    /// Static, so these outlive the level's scene; Start sets them back to zero and false.
    /// </summary>
    public static int score;
    public static int star;
    public static bool lost;
    public static float lastRewardedVideoTime;

    public Slider progressBar;
    public AudioSource mainAudioSource;
    public SongSelectMenu songSelect;
    public float delay_before_first_interstitial;

    public MusicalGenerate musicalGenerate;
    public ManageEndGame manageEndGame;
    public GameObject musicSource;
    public GameObject levelCompletePanel;
    public GameObject resultPanel;
    public Text resultScoreTxt;
    public Text resultStarTxt;

    void Awake()
    {
        // The remote values the scripts parse in their Start.
        FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object>
        {
            {"enemy_cars_scale_factor", 1},
            {"frenzy_combo_count", 15},
            {"frenzy_time", 8},
            {"star_percentages", "0.3,0.6,0.9"}
        });
    }

    void Start()
    {
        score = 0;
        star = 0;
        lost = false;
        musicalGenerate.LoadKeys();
        musicalGenerate.StartGenerate();
        musicalGenerate.MSpawn();
        // A missing "sound" key reads as 0, so music plays by default.
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            foreach (var track in musicSource.GetComponents<AudioSource>())
            {
                track.Play();
            }
        }

        // The tunnel comes once the song has played through.
        manageEndGame.Invoke("SpawnTunnel", mainAudioSource.clip.length);
    }

    void Update()
    {
        // The fraction of the clip played: 30 s into a 120 s clip gives 0.25.
        progressBar.value = mainAudioSource.time / mainAudioSource.clip.length;
    }

    public void FinishLevel()
    {
        levelCompletePanel.SetActive(true);
    }

    public void ShowResult()
    {
        resultPanel.SetActive(true);
        resultScoreTxt.text = score.ToString();
        resultStarTxt.text = star.ToString();
    }
}
