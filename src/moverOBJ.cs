/*
 * Moves the object by mySpeed every frame and switches its Animator on and off along with this
 * component.
 */
using UnityEngine;

public class moverOBJ : MonoBehaviour
{
    public Vector3 mySpeed;

    void Update()
    {
        // The step is per frame, not per second, since it is not scaled by Time.deltaTime.
        transform.position += mySpeed;
    }

    void OnEnable()
    {
        if (GetComponent<Animator>() != null)
        {
            GetComponent<Animator>().enabled = true;
        }
    }

    void OnDisable()
    {
        if (GetComponent<Animator>() != null)
        {
            GetComponent<Animator>().enabled = false;
        }
    }
}
