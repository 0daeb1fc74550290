/*
 * Moves the player car toward the hole's x position and tilts it, and handles crashes, the
 * game-over flow and the rewarded-ad revive. Update runs only while the game is unpaused. It eases
 * the car's x toward holeTrans and then calls onHole or outOfHole depending on IsonHole. An
 * obstacle or Motor collision sets isGameOver and calls GameOver, which freezes time, stops movers
 * and music, and ends in AfterGameOver (panel, best score, song_fail analytics). ShowAd plays a
 * reward video whose success callback runs Continue, which resumes play and blinks the car while
 * collisions stay off for a short grace period.
 */
using System;
using System.Collections.Generic;
using Evvezo.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PlayerMovement : MonoBehaviour
{
    public float playerSpeed = 5.0f;

    public Text coinTxt;

    private Vector3 direction;

    public bool isGameOver = false;


    public GameObject gameOverPannel;
    public float PlayerStraightSpeed;

    private Vector3 currentAngles;
    private Transform ambulance;


    public bool Right;
    public bool Center;
    public bool Left;

    private int RandomNumber;

    public bool RightToLeft;

    public bool LeftToRight;


    public float interval;

    private Animator animator;

    public Text scoreTxt;

    public Transform holeTrans;
    public Transform plTrans;

    private float yRotation;

    public GameObject DiePar;
    bool onced;
    bool once2;
    public GameObject originalScore, HighScore,  OverScore;
    public Text highScoreInt;
    public Text scoreInt;


    public GameObject musicSource;

    private GameObject dieOBS;

    private GameObject dieOBS2;

    public Logic logic;
    
    public bool IsonHole;

    public AddSquare mySquareManager;
    public Transform parentWheel;

    public float rightSquare;
    public float leftSquare;

    public UiManager ui;

    /// <summary>
    /// Remembers whether squares were cancelled on entering the hole, so spawnSquare and cancellAll
    /// each run once per transition rather than every frame.
    /// </summary>
    bool forOnce;

    public Transform expolisionCarParticle;
    /// <summary>
    /// Filled once in Start, so GameOver and Continue toggle only the movers that existed at that
    /// moment.
    /// </summary>
    public moverOBJ[] allMoverObjects;
    public Animator camAnimator;

    public ScoreIdentifier scoreIdentifier;

    public AudioSource mySource;

    /// <summary>
    /// While true, OnCollisionEnter ignores every hit; Continue and ScoreIdentifier's frenzy both
    /// set it.
    /// </summary>
    public bool NoCollision;

    public GameObject dieDetect;
    public MeshRenderer meshPrefabCar;

    public Animator gameOverAnimator;
    
    /// <summary>
    /// Tag and name of the last collision, sent as challenge and obstacle in the song_fail event.
    /// </summary>
    private string fail_challenge;
    private string fail_obstacle;
    void Start()
    {
        // Overwrites any inspector value for PlayerStraightSpeed on every start.
        PlayerStraightSpeed = 1.5f; 
        animator = GetComponent<Animator>();
        allMoverObjects = FindObjectsOfType<moverOBJ>();
    }




    void fall()
    {
        onced = true;
    }

    public void outOfHole()
    {
        // Keeps the wheel parent on the car each frame while off the hole.
        parentWheel.position =plTrans.position;
        if (forOnce)
        {
            // First frame off the hole after onHole armed forOnce: squares respawn once.
            mySquareManager.spawnSquare();
            forOnce = false;
        }
        // Both sides are rounded to one decimal, so a gap under about 0.05 leaves yRotation
        // unchanged for that frame.
        if (System.Math.Round(holeTrans.position.x,1) <System.Math.Round( plTrans.localPosition.x,1))
        {
            // After either branch only one of rightSquare and leftSquare is 0.1 and the other is
            // 0.
            rightSquare = 0;
            leftSquare = 0.1f;
            if (yRotation > -20)
            {
                yRotation -= 5;
                plTrans.rotation = Quaternion.Euler(0,yRotation,0);
            }
        }
        // Mirror case: hole to the right tilts up to +20 in 5-degree steps.
        if (System.Math.Round(holeTrans.position.x,1) >System.Math.Round( plTrans.localPosition.x,1))
        {
            leftSquare = 0;
            rightSquare = 0.1f;
          if (yRotation <20)
          {
              yRotation += 5;
              plTrans.rotation = Quaternion.Euler(0,yRotation,0);
          }
        }
    }

    public void onHole()
    {
        if (!forOnce)
        {
            // First frame on the hole clears squares and arms forOnce so outOfHole respawns them
            // later.
            mySquareManager.cancellAll();
            forOnce = true;
        }
        // Eases yRotation back toward about -0.5 in 2.5-degree steps; a value inside one step of it
        // can swing back and forth.
        if (yRotation >-0.5f)
        {
            yRotation -= 2.5f;
            plTrans.rotation = Quaternion.Euler(0,yRotation,0);
        }
        if (yRotation <-0.5f)
        {
            yRotation += 2.5f;
            plTrans.rotation = Quaternion.Euler(0,yRotation,0);
        }
        
    }


    void Update()
    {

        // GameOver sets timeScale to 0, so movement and tilting stop while the game-over screen is
        // up.
        if (Time.timeScale >0.1f)
        {
            // Moves 5% of the remaining gap each frame, not per second, and forces y and z to 0.
            // Example: car x 0, hole x 1 gives 0.05, then 0.0975.
            plTrans.localPosition = Vector3.Lerp(new Vector3(plTrans.localPosition.x,0,0),new Vector3(holeTrans.position.x,0,0),0.05f);
            if (IsonHole)
            {
                onHole();
            }
            else
            {
                outOfHole();
            }
        }
    }
    
    

    void OnCollisionEnter(Collision other)
    {
        if (!NoCollision)
        {
            // Tag and name are stored before the tag check so AfterGameOver can report what ended
            // the run.
            fail_challenge = other.gameObject.tag;
            fail_obstacle = other.gameObject.name;
            
            if (other.gameObject.CompareTag("obstacles")||other.gameObject.CompareTag("obstacles2"))
            {
                // The renderer tagged RealPL is fetched here so actDis can blink it after a
                // revive.
                meshPrefabCar = GameObject.FindWithTag("RealPL").GetComponent<MeshRenderer>();
                print("gameOver");
                isGameOver = true;
            
                expolisionCarParticle.position = other.transform.position;
                expolisionCarParticle.gameObject.SetActive(true);
                // GameOver acts only because isGameOver was just set to true.
                GameOver();
            }

            if (other.gameObject.CompareTag("Motor"))
            {
                meshPrefabCar = GameObject.FindWithTag("RealPL").GetComponent<MeshRenderer>();
                print("gameOver");
                isGameOver = true;
                expolisionCarParticle.position = other.transform.position;
                expolisionCarParticle.gameObject.SetActive(true);
                GameOver();
            }
        }
   
       
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name == "Coin")
        {
            other.GetComponent<Animator>().SetTrigger("collect");
            // A missing key reads as 0, so the first coin stores 1; the total is reported as
            // currency in song_fail.
            PlayerPrefs.SetInt("sessionCoins",PlayerPrefs.GetInt("sessionCoins")+1);
        }
       
    }

    void actDis()
    {
        // Each call flips visibility.
        if (meshPrefabCar.enabled)
        {
            meshPrefabCar.enabled = false;
        }
        else
        {
            meshPrefabCar.enabled =true;
        }

    }

    void cancelActDis()
    {
        CancelInvoke("actDis");
        // Forces the car visible whatever state the last toggle left it in.
        meshPrefabCar.enabled =true;
    }

    public void Continue()
    {
        expolisionCarParticle.gameObject.SetActive(false);
        dieDetect.SetActive(true);
        ui.gameState = "play";
        // Toggles every 0.075 s until cancelActDis at 1.5 s, about 20 flips.
        InvokeRepeating("actDis",0,0.075f);
        Invoke("cancelActDis", 1.5f);
        // An unrecognised difficulty value matches no branch and leaves Time.timeScale where
        // GameOver left it.
        if (PlayerPrefs.GetString("activedifficulty", "normal") == "normal")
        {
            Time.timeScale = 1.0f;
        }

        else if (PlayerPrefs.GetString("activedifficulty") == "hard")
        {
            Time.timeScale = 1.2f;
        }

        else if (PlayerPrefs.GetString("activedifficulty") == "hell")
        {
            Time.timeScale = 1.5f;
        }

        foreach (moverOBJ mover in allMoverObjects)
        {
            mover.enabled = true;
        }

        if (PlayerPrefs.GetInt("sound") == 0)
        {
            // Restarts tracks 0 through currentTrack inclusive, so musicSource must hold at least
            // currentTrack + 1 AudioSources.
            for (int i = 0; i <= MusicalGenerate.currentTrack; i++)
            {
                musicSource.GetComponents<AudioSource>()[i].Play();
            }
        }

        DiePar.SetActive(false);
        gameOverPannel.SetActive(false);
        OverScore.SetActive(false);
        originalScore.SetActive(true);
        HighScore.SetActive(false);
        // scoreTxt must hold an integer or int.Parse throws.
        PlayerPrefs.SetInt("score", int.Parse(scoreTxt.text));
        if (PlayerPrefs.GetInt("score") > PlayerPrefs.GetInt("best"))
        {
            PlayerPrefs.SetInt("best", PlayerPrefs.GetInt("score"));
        }

        Logic.lost = false;
        NoCollision = true;
        // After 0.1 s the die detector is turned off and layers 12 against 9 and 13 stop
        // colliding; enableDetecting turns them back on at 1.7 s.
        Invoke("disableDieDetect",0.1f);
        Invoke("enableDetecting", 1.7f);
        // Undoes ShowAd, which disabled this animator before the video.
        gameOverAnimator.enabled = true;
    }


    void enableDetecting ()
    {
        NoCollision = false;
        Physics.IgnoreLayerCollision(12, 9, false);
        Physics.IgnoreLayerCollision(12, 13, false);
    }
    void disableDieDetect()
    {
        dieDetect.SetActive(false);
        Physics.IgnoreLayerCollision(12, 9, true);
        Physics.IgnoreLayerCollision(12, 13, true);
    }
    void AfterGameOver()
    {
        gameOverPannel.SetActive(true);
        // Saves this run's score and raises best only if it was beaten.
        PlayerPrefs.SetInt("score", int.Parse(scoreTxt.text));
        if (PlayerPrefs.GetInt("score") > PlayerPrefs.GetInt("best"))
        {
            PlayerPrefs.SetInt("best", PlayerPrefs.GetInt("score"));
        }

        scoreInt.text = scoreTxt.text;
        highScoreInt.text = "" + PlayerPrefs.GetInt("best");
        HighScore.SetActive(true);
        // progressBar's normalized value 0..1 becomes a whole percent, e.g. 0.437 gives 44.
        int percent = Mathf.RoundToInt(logic.progressBar.normalizedValue * 100);
        int playtime = Mathf.RoundToInt(logic.mainAudioSource.time);
       var parameters = new Dictionary<string, object>
        {
            {"name", logic.songSelect.songs[logic.songSelect.order[PlayerPrefs.GetInt("activelvl")]].name},
            {"level", PlayerPrefs.GetInt("activelvl")},
            {"unlock", "Progression"},
            {"progress", percent},
            {"score", Logic.score},
            {"playtime",playtime},
            {"currency", PlayerPrefs.GetInt("sessionCoins")},
            {"challenge", fail_challenge},
            {"obstacle", fail_obstacle}
        };
        SingletonMono<AnalyticService>.instance.LogEvent("song_fail", parameters, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);
    }

    public void GameOver()
    {
        // Does nothing unless a collision has set isGameOver.
        if (isGameOver)
        {
            if (PlayerPrefs.GetInt("sound", 0) == 0)
            {
                mySource.Play();
            }
            // A combo of 0 makes CheckCombo end any frenzy that is running.
            scoreIdentifier.comboCount = 0;
            scoreIdentifier.CheckCombo();
            scoreIdentifier.comboTxt.gameObject.SetActive(false);


            camAnimator.SetTrigger("shake");

            ui.gameState = "gameover";
            // A zero time scale halts Update's movement and scaled Invokes until Continue sets it
            // again.
            Time.timeScale = 0f;


            foreach (moverOBJ mover in allMoverObjects)
            {
                mover.enabled = false;
            }

            // Pauses the same range of tracks Continue later plays.
            for (int i = 0; i <= MusicalGenerate.currentTrack; i++)
            {
                musicSource.GetComponents<AudioSource>()[i].Pause();
            }

            DiePar.SetActive(true);

            Logic.lost = true;
            AfterGameOver();
        }
    }

    public void LoadScene()
    {
        SceneManager.LoadScene("Main");
        // Resets the time scale, which GameOver left at 0.
        Time.timeScale = 1;
    }

    public void SwitchLine()
    {
        // Random.Range with ints excludes the maximum, so the trigger is "1" or "2"; the method
        // then reschedules itself every 2 to 3 seconds.
        animator.SetTrigger(Random.Range(1, 3).ToString());
        Invoke("SwitchLine", Random.Range(2f, 3f));
    }
    
    public void ShowAd()
    {
        // Without an available video nothing happens and the game-over screen stays.
        if (AdHelper.Instance.RewardVideoAvailable)
        {
            var parameters = new Dictionary<string, object>
            {
                {"reward", "revive"}
            };
            SingletonMono<AnalyticService>.instance.LogEvent("videoads_show", parameters, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);
            gameOverAnimator.enabled = false;
            // Continue runs only after the ad finishes; on failure the game-over animator comes
            // back on.
            AdHelper.Instance.ShowRewardVideo(RewardType.Ruby, () =>
            {
                Debug.Log("watched!");

                // Real time is used because the game is paused at this point.
                Logic.lastRewardedVideoTime = Time.realtimeSinceStartup;

                Continue();

                SingletonMono<AnalyticService>.instance.LogEvent("videoads_finish", parameters, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);
            }, () =>
            {
                Debug.Log("failed!");
                gameOverAnimator.enabled = true;
            });
        }
    }
}
