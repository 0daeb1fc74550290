/*
 * Deactivates its own object when disableObject is called.
 */
using UnityEngine;

public class motorScript : MonoBehaviour
{
    public void disableObject()
    {
        gameObject.SetActive(false);
    }
}
