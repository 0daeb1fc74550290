using UnityEngine;

public class Hole : MonoBehaviour
{
    public PlayerMovement playerMovement;

    public void setDie(string carName)
    {
        print(carName);
    }

    // The player's car is on the hole while its body is inside the hole's trigger.
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("RealPL"))
        {
            playerMovement.IsonHole = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("RealPL"))
        {
            playerMovement.IsonHole = false;
        }
    }
}
