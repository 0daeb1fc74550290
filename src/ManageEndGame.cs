/*
 * Ends a level: SpawnTunnel waits 0.7 s, then AddSpawn creates the tunnel under myParent and polls
 * its z position, calling logic.FinishLevel once it drops below 1. Separately, 1.5 s after the
 * tunnel appears, SetNothing stops the scenery and generators, triggers the car's finish animation
 * and schedules FinishLevel one second later.
 */
using UnityEngine;

public class ManageEndGame : MonoBehaviour
{
    public ManageTreee[] allTreee;
    public GenerateManager[] allGen;
    public GameObject tunnel;
    public Transform myParent;
    public float lvlTime;
    public Logic logic;
    GameObject go;
    bool finishing;
    public Animator carAnimator;

    /// <summary>
    /// Polls by re-invoking itself until the tunnel passes z = 1; go must already be set, which
    /// AddSpawn does first.
    /// </summary>
    void checkFinish()
    {
        if (go.transform.position.z < 1)
        {
            logic.FinishLevel();
            finishing = false;
        }
        else
        {
            Invoke("checkFinish", 0.001f);
        }
    }

    public void SpawnTunnel()
    {
        Invoke("AddSpawn", 0.7f);
    }

    void AddSpawn()
    {
        go = Instantiate(tunnel, tunnel.transform.position, Quaternion.identity, myParent);
        checkFinish();
        Invoke("SetNothing", 1.5f);
    }

    void CamTunnel()
    {
    }

    public void SetNothing()
    {
        // Searches the scene each time, so objects created since the last call are included.
        allTreee = FindObjectsOfType<ManageTreee>();
        allGen = FindObjectsOfType<GenerateManager>();
        foreach (ManageTreee item in allTreee)
        {
            item.enabled = false;
        }
        foreach (GenerateManager item in allGen)
        {
            item.enabled = false;
        }
        // myParent needs a moverOBJ component, or GetComponent returns null and this line throws.
        myParent.GetComponent<moverOBJ>().enabled = false;
        carAnimator.SetTrigger("finish");
        logic.Invoke("FinishLevel", 1);
    }
}
