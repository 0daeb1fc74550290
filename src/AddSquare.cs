using UnityEngine;

public class AddSquare : MonoBehaviour
{
    public GameObject square;
    public Transform wheels;
    public float interval = 0.1f;

    /// <summary>
    /// Leaves a square at the wheels every interval until cancellAll.
    /// </summary>
    public void spawnSquare()
    {
        InvokeRepeating("leaveSquare", 0, interval);
    }

    void leaveSquare()
    {
        Instantiate(square, wheels.position, wheels.rotation, null);
    }

    public void cancellAll()
    {
        CancelInvoke("leaveSquare");
    }
}
