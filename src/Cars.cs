using UnityEngine;

public class Cars : MonoBehaviour
{
    public CarLine carLine;

    /// <summary>
    /// The swallowed vehicle leaves the road, so the pool can spawn it again.
    /// </summary>
    public void setDie()
    {
        gameObject.SetActive(false);
    }
}
