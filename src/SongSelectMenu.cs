/*
 * Holds serializable song entries, each a name and a text asset, plus an integer order array and
 * three float settings; no behaviour.
 */
using UnityEngine;

public class SongSelectMenu : MonoBehaviour
{
    [System.Serializable]
    public class Song
    {
        public string name;
        public TextAsset txtFile;
    }

    public Song[] songs;
    // Song index for each level.
    public int[] order;
    public float heavy_percent;
    public float motor_min_time;
    public float motor_max_time;
}
