/*
 * Scores each car the hole swallows and tracks combos, frenzy and the star rating. A trigger on a
 * Motor or obstacle adds activelvl+1 points, may grow the hole, vibrates and bumps the combo;
 * obstacle hits also launch a coin and count cars eaten. When the combo reaches the
 * frenzy_combo_count read from Remote Config, GoFrenzy turns off player collisions and speeds the
 * environment, and FrenzyBack restores both after frenzy_time. Stars come from carsEaten divided
 * by the level's key count, compared against remote thresholds.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ScoreIdentifier : MonoBehaviour
{
    public int comboCount;
    public Animator plusOneAnimator;
    public TextMesh plusOneTXTMesh;
    public Text scoreTxt;
    public Animator comboTxt;
    public Text comboTXTTEXT;
    int scorePlus;

    [SerializeField] private int frenzy_combo_count = 15;

    [SerializeField] private float frenzy_time = 8;

    public Hole myHole;


    public Animator coinAnimator;

    public float growAmount = 0.01f;

    public bool coinFinished;

    public bool doGrow;

    public Animator myHoleAnim;

    public Animator myCarAnim;

    private Vector3 rightPos, leftPos, midPos;

    public moverOBJ envMover;

    public PlayerMovement myPlayermovement;

    public motorScript myMotorScript;

    public MusicalGenerate musicalGenerate;

    private float carsEaten;

    private string star_percentages;

    private float[] starPercentages;
    // Start is called before the first frame update
    void Start()
    {
        carsEaten = 0;
        // Points per car rise with level: activelvl 0 gives 1, activelvl 4 gives 5.
        scorePlus = PlayerPrefs.GetInt("activelvl")+1;
        coinFinished = true;
        leftPos = new Vector3(-0.3f,0,-0.15f);
        rightPos = new Vector3(0.3f,0,-0.15f);
        midPos = new Vector3(0f,0,-0.15f);



        #region Frenzy
        
        // Remote Config values replace the serialized defaults and must be numeric or parsing
        // throws.
        frenzy_combo_count =Int32.Parse(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("frenzy_combo_count").StringValue);
        frenzy_time = Single.Parse(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("frenzy_time").StringValue, CultureInfo.InvariantCulture);
        print(frenzy_combo_count);
        print(frenzy_time);

        
        
        #endregion
        
        #region Multiple Stars

        star_percentages =
            Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("star_percentages").StringValue;
        
        // Expects a comma list parsed with invariant culture, e.g. "0.3,0.6,0.9" gives three
        // floats; OnTriggerEnter reads indexes 0 to 2, so at least three entries are needed.
        string[] stringSplit = star_percentages.Split(',');
        starPercentages = new float[stringSplit.Length];
        for (int i = 0; i < stringSplit.Length; i++)
        {
            starPercentages[i] = Single.Parse(stringSplit[i], CultureInfo.InvariantCulture);
            print(starPercentages[i]);
        }
        #endregion

    }
    

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Motor")
        {
            // The motor object is disabled one second later by name-based Invoke.
            myMotorScript.Invoke("disableObject",1);
            if (doGrow)
            {
                // Growth stops once x scale reaches about 0.6; with growAmount 0.01 a hole at 0.5
                // takes about ten hits.
                if (myHole.transform.localScale.x <0.6f)
                {
                    myHole.transform.localScale += new Vector3(1,0,1)*growAmount;
                }
            }
          
            
            myHole.setDie(other.name);
            if (PlayerPrefs.GetInt("vibrate") ==0)
            {
                Vibration.Vibrate(50);
            }
            

            plusOneTXTMesh.text = "+" + scorePlus;
            plusOneAnimator.SetTrigger("1");
            Logic.score += scorePlus;
            scoreTxt.text = Logic.score.ToString();
            
            comboCount++;
            comboTXTTEXT.text = "x"+comboCount;
            comboTxt.gameObject.SetActive(true);
            comboTxt.SetTrigger("1");
            CheckCombo();
        }
        
        if (other.tag=="obstacles" || other.tag == "obstacles2")
        {
            // A coin launches only when the coin animator is back in CoinInitial. Hole x below
            // -0.5 uses the left spot, above 0.5 the right spot, and otherwise the middle with a
            // random "1" or "2".
            if (coinAnimator.GetCurrentAnimatorStateInfo(0).IsName("CoinInitial"))
            {
                if (myHole.transform.localPosition.x < -0.5f)
                {
                    coinAnimator.transform.parent.position = leftPos;
                    coinAnimator.SetTrigger("1");
                }
                else if (myHole.transform.localPosition.x > 0.5f)
                {
                    coinAnimator.transform.parent.position = rightPos;
                    coinAnimator.SetTrigger("2");
                }
                else
                {
                    coinAnimator.transform.parent.position = midPos;
                    coinAnimator.SetTrigger(Random.Range(1,3).ToString());
                }
                
            }

            
            if (doGrow)
            {
                if (myHole.transform.localScale.x <0.6f)
                {
                    myHole.transform.localScale += new Vector3(1,0,1)*growAmount;
                }
            }
            myHole.setDie(other.name);
            if (PlayerPrefs.GetInt("vibrate") ==0)
            {
                Vibration.Vibrate(50);
            }
            

            plusOneTXTMesh.text = "+" + scorePlus;
            plusOneAnimator.SetTrigger("1");
            Logic.score += scorePlus;
            scoreTxt.text = Logic.score.ToString();
            other.GetComponent<Cars>().setDie();
            
            comboCount++;
            comboTXTTEXT.text = "x"+comboCount;
            comboTxt.gameObject.SetActive(true);
            comboTxt.SetTrigger("1");
            CheckCombo();
            
            // Only obstacle hits count toward stars; Motor hits do not.
            carsEaten++;
        }
        
        // Runs on every trigger. carsEaten is a float, so the division is not truncated: 12 eaten
        // of 20 keys gives 0.6.
        float rate = carsEaten / musicalGenerate.keys.Count;
        
        //three star percentages
        if (rate>starPercentages[2])
        {
            musicalGenerate.stars[2].SetActive(true);
            Logic.star = 3;
        }
        else if (rate>starPercentages[1])
        {
            musicalGenerate.stars[1].SetActive(true);
            Logic.star = 2;
        }
        else if (rate> starPercentages[0])
        {
            musicalGenerate.stars[0].SetActive(true);
            Logic.star = 1;
        }
        
        print(rate);
    }

    public void CheckCombo()
    {
        // Equality makes frenzy start once as the combo passes the count; FrenzyBack resets the
        // combo to 0.
        if (comboCount == frenzy_combo_count)
        {
            GoFrenzy();

        }

        if (comboCount ==0)
        {
            // A combo reset to 0 ends frenzy early, unless the hole animator already shows
            // HoleIdle.
            if (!myHoleAnim.GetCurrentAnimatorStateInfo(0).IsName("HoleIdle"))
            {
                FrenzyBack();
            }
        }
    }

    void GoFrenzy()
    {
        myPlayermovement.NoCollision = true;
        myCarAnim.SetBool("Run",true);
        myHoleAnim.SetBool("Run",true);
        // The environment moves at -0.1 during frenzy against -0.04 normally, 2.5 times faster.
        envMover.mySpeed.z = -0.1f;
        // Invoke uses scaled time, so a game-over pause also delays the end of frenzy.
        Invoke("FrenzyBack",frenzy_time);

    }


    void FrenzyBack()
    {
        myPlayermovement.NoCollision = false;
        comboCount = 0;
        myCarAnim.SetBool("Run",false);
        myHoleAnim.SetBool("Run",false);
        envMover.mySpeed.z = -0.04f;
        
        
    }


}
