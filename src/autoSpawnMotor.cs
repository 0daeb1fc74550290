using UnityEngine;

public class autoSpawnMotor : MonoBehaviour
{
    // True while a vehicle stands on this lane's motor spawn point.
    public bool letMe;

    void OnTriggerEnter(Collider other)
    {
        letMe = true;
    }

    void OnTriggerExit(Collider other)
    {
        letMe = false;
    }
}
