/*
 * Recycles a scenery slot: after it moves past endZ it jumps back to newZ and shows one randomly
 * chosen variant.
 */
using UnityEngine;

public class ManageTreee : MonoBehaviour
{
    public GameObject[] allObj;
    public float endZ;
    public float newZ;

    void Update()
    {
        if (transform.position.z < endZ)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, newZ);
            Start();
        }
    }

    public void Start()
    {
        foreach (GameObject item in allObj)
        {
            item.SetActive(false);
        }
        // allObj must be non-empty; the integer Random.Range excludes Length, so indices run from
        // 0 to Length-1.
        allObj[Random.Range(0, allObj.Length)].SetActive(true);
    }
}
