/*
 * RestartLvl reloads the active scene by build index. ShowResult hides this object and asks logic
 * to show the result, then shows an interstitial only once real time since startup passes logic's
 * delay, logging fullads_show first and fullads_finish in the completion callback.
 */
using Evvezo.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Restart : MonoBehaviour
{
    public Logic logic;
    
    public void RestartLvl()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void ShowResult()
    {
        gameObject.SetActive(false);
        logic.ShowResult();
        if (Time.realtimeSinceStartup > logic.delay_before_first_interstitial)
        {
            SingletonMono<AnalyticService>.instance.LogEvent("fullads_show", null, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);
            AdHelper.Instance.ShowInterstitial(() =>
            {
                Debug.Log("Interstitial watched successfully");
                SingletonMono<AnalyticService>.instance.LogEvent("fullads_finish", null, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);
            });
        }
    }
    
}
