using UnityEngine;

public class MotorManager : MonoBehaviour
{
    public GameObject motor;
    // Motor spawn points by lane: 0 left, 1 mid, 2 right.
    public Transform[] spawnPoints;

    public void startSpawn(int num)
    {
        motor.transform.position = spawnPoints[num].position;
        motor.SetActive(true);
    }
}
