/*
 * Tap-controlled player variant: a tap on the right half of the screen fires "r" on the car and
 * hole animators, and a tap on the left half fires "l". Hitting an obstacle freezes time, disables
 * paroloxes and movers, pauses music, and shows and saves the score, all inside GameOver.
 * Countinue destroys the obstacle that ended the run and restores time, movers and music. Coins
 * add to a persistent "coin" total shown in coinTxt.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;


public class PlayerMovement_Tap : MonoBehaviour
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
    public GameObject originalScore, HighScore, OverScore;
    public Text highScoreInt;
    public Text scoreInt;


    public GameObject musicSource;

    private GameObject dieOBS;


    public parolox[] paroloxes;

    public Logic logic;

    private Animator anim;

    public Animator holeAnim;
    
    public float speed = 1;
    
    public float holeSpeed = 1;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        animator = anim;
        // Playback speed of both animators comes from the inspector values speed and holeSpeed.
        anim.speed = speed;
        holeAnim.speed = holeSpeed;
        PlayerStraightSpeed = 1.5f;
    }



    void fall()
    {
        onced = true;
    }

    // Update is called once per frame
    void Update()
    {

        // Taps are ignored while GameOver has time frozen.
        if (Time.timeScale != 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Screen.width / 2 is integer division; on a 1080-pixel screen a tap at x 540
                // counts as left.
                if (Input.mousePosition.x > Screen.width / 2)
                {
                    anim.SetTrigger("r");
                    // Clearing the opposite trigger stops an unconsumed earlier tap from firing
                    // after this one.
                    anim.ResetTrigger("l");
                    holeAnim.SetTrigger("r");
                    holeAnim.ResetTrigger("l");

                }

                else
                {
                    anim.SetTrigger("l");
                    anim.ResetTrigger("r");
                    holeAnim.SetTrigger("l");
                    holeAnim.ResetTrigger("r");

                }
            }
        }
    
    
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("obstacles"))
        {
            print("gameOver");
            isGameOver = true;
            // Kept so Countinue can destroy the obstacle that ended the run before play resumes.
            dieOBS = other.gameObject;
            GameOver();
        }
   
       
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name == "Coin")
        {
            other.GetComponent<Animator>().SetTrigger("collect");
            // The coin total persists across runs and the label is refreshed right away.
            PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") + 1);
            coinTxt.text = "" + PlayerPrefs.GetInt("coin");
        }
    }

    public void Countinue()
    {
        // Removes the crash obstacle so play does not resume inside it.
        Destroy(dieOBS);
        // Any stored difficulty besides the three listed leaves the time scale unchanged.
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

        for (int i = 0; i < paroloxes.Length; i++)
        {
            paroloxes[i].enabled = true;
        }

        // Movers are searched anew on each call.
        var movers = FindObjectsOfType<moverOBJ>();
        foreach (moverOBJ mover in movers)
        {
            mover.enabled = true;
        }

        // Music resumes only when sound is on (0).
        if (PlayerPrefs.GetInt("sound") == 0)
        {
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
        // scoreTxt must parse as an integer.
        PlayerPrefs.SetInt("score", int.Parse(scoreTxt.text));
        if (PlayerPrefs.GetInt("score") > PlayerPrefs.GetInt("best"))
        {
            PlayerPrefs.SetInt("best", PlayerPrefs.GetInt("score"));
        }

        // Clears the lost flag that GameOver set.
        Logic.lost = false;
    }
    public void GameOver()
    {
        if (isGameOver)
        {
            // Freezes scaled time; Update's tap handling stops until Countinue.
            Time.timeScale = 0f;


            for (int i = 0; i < paroloxes.Length; i++)
            {
                paroloxes[i].enabled = false;
            }

            var movers = FindObjectsOfType<moverOBJ>();
            foreach (moverOBJ mover in movers)
            {
                mover.enabled = false;
            }

            for (int i = 0; i <= MusicalGenerate.currentTrack; i++)
            {
                musicSource.GetComponents<AudioSource>()[i].Pause();
            }

            DiePar.SetActive(true);

            gameOverPannel.SetActive(true);
            // Saves the run score and raises best only when exceeded.
            PlayerPrefs.SetInt("score", int.Parse(scoreTxt.text));
            if (PlayerPrefs.GetInt("score") > PlayerPrefs.GetInt("best"))
            {
                PlayerPrefs.SetInt("best", PlayerPrefs.GetInt("score"));
            }

            scoreInt.text = scoreTxt.text;
            highScoreInt.text = "" + PlayerPrefs.GetInt("best");
            HighScore.SetActive(true);
            Logic.lost = true;
        }
    }

    public void LoadScene()
    {
        SceneManager.LoadScene("Main");
        Time.timeScale = 1;
    }

    public void SwitchLine()
    {
        animator.SetTrigger(Random.Range(1, 3).ToString());
        Invoke("SwitchLine", Random.Range(2f, 3f));
    }
}
