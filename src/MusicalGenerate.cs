/*
 * Spawns enemy traffic in time with a song. Start builds pools of 20 cars and 10 heavy vehicles,
 * parked at (100,100,100). LoadKeys reads the active song's beat times into keys and derives
 * freeTimes from long gaps. StartGenerate then schedules a car for each key and, by chance, heavy
 * vehicles at the free times. Each spawn reuses the first inactive pooled object, placing it in a
 * lane three units past the hole. Start clears freeTimes, so LoadKeys must run after Start for
 * heavy vehicles to be scheduled.
 */
using System.Collections.Generic;
using System.Globalization;
using Firebase.RemoteConfig;
using UnityEngine;

public class MusicalGenerate : MonoBehaviour
{
    public List<float> keys = new List<float>();
    public AudioSource syncSource;
    public GameObject audioSource;
    public GameObject[] cars;
    private int index;
    public List<TextAsset> txtFiles;
    private List<string> txtLines;
    public float gap;
    public Transform hole;
    public Transform carsParent;
    public static int currentTrack;
    public GameObject[] stars;
    public SongSelectMenu songSelect;
    public MotorManager myMotorManager;
    private int forRandomX;
    private List<float> freeTimes;
    public GameObject[] heavyCars;
    public autoSpawnMotor autoM1;
    public autoSpawnMotor autoM2;
    public autoSpawnMotor autoM3;
    public GameObject[] allCars;
    public GameObject[] allHeavy;
    private int randTemp;
    private int laneIndex;
    private float enemy_cars_scale_factor = 1f;

    private void Start()
    {
        // Parsed before generateCars, which uses it; InvariantCulture makes "1.2" read the same in
        // every locale.
        enemy_cars_scale_factor = float.Parse(FirebaseRemoteConfig.GetValue("enemy_cars_scale_factor").StringValue, CultureInfo.InvariantCulture);
        generateCars();
        generateHeavy();
        freeTimes = new List<float>();
        currentTrack = 0;
        index = 0;
        txtLines = new List<string>();
    }

    public void NextTrack()
    {
        // Stars light in order 0, 1, 2; once all are lit, later calls just keep setting the third.
        if (!stars[0].activeSelf)
        {
            stars[0].SetActive(true);
        }
        else if (!stars[1].activeSelf)
        {
            stars[1].SetActive(true);
        }
        else
        {
            stars[2].SetActive(true);
        }

        // AudioSources on audioSource are music layers. With three of them, currentTrack goes
        // 0→1→2 and then stays, unmuting one more layer per call.
        if (currentTrack == audioSource.GetComponents<AudioSource>().Length - 1)
        {
            return;
        }
        currentTrack++;
        audioSource.GetComponents<AudioSource>()[currentTrack].mute = false;
    }

    private void Update()
    {
    }

    public void StartGenerate()
    {
        for (var i = 0; i < keys.Count; i++)
        {
            // Spawns ahead of each beat by gap, e.g. key 5.0 and gap 1.5 give a SpawnCar 3.5 s
            // after this call.
            Invoke("SpawnCar", keys[i] - gap);
        }

        // heavy_percent 30 gives 0.3, so each free time has about a 30% chance of a heavy vehicle.
        var heavy_rand = songSelect.heavy_percent / 100f;

        for (var i = 0; i < freeTimes.Count; i++)
        {
            var a = Random.Range(0f, 1);
            if(a <= heavy_rand)
                Invoke("SpawnHeavy", freeTimes[i] - gap);
        }

    }

    public void generateHeavy()
    {
        // Prefabs are used in turn: with three heavy prefabs, the pool holds 0,1,2,0,1,2,… and
        // heavyCars must be non-empty.
        allHeavy = new GameObject[10];
        var z = 0;
        for (var i = 0; i < allHeavy.Length; i++)
        {
            allHeavy[i] = Instantiate(heavyCars[z], new Vector3(100f, 100f, 100f), heavyCars[z].transform.rotation,
                carsParent);
            z++;
            if (z >= heavyCars.Length)
            {
                z = 0;
            }
        }
    }

    public void SpawnHeavy()
    {
        var xcoord = 0f;
        var myl = CarLine.Mid;
        // Integer range 0..2 picks a lane at random; x offsets −0.326, 0 and 0.326 match the lanes
        // in SpawnCar.
        switch (Random.Range(0, 3))
        {
            case 0:
                xcoord = -0.326f;
                myl = CarLine.Left;
                break;
            case 1:
                xcoord = 0f;
                myl = CarLine.Mid;
                break;
            case 2:
                xcoord = 0.326f;
                myl = CarLine.Right;
                break;
        }


        // Only the first inactive vehicle is used; if all ten are active, no vehicle spawns.
        for (var i = 0; i < allHeavy.Length; i++)
        {
            if (!allHeavy[i].activeSelf)
            {
                allHeavy[i].GetComponent<Cars>().carLine = myl;
                allHeavy[i].transform.position = new Vector3(xcoord, 0.5f, hole.position.z + 3);
                allHeavy[i].SetActive(true);
                break;
            }
        }
    }

    public void MSpawn()
    {
        // The first autoSpawnMotor whose letMe is false decides the slot: M1→2, M2→0, M3→1. If all
        // three are set, it retries every 0.1 s.
        if (!autoM1.letMe)
            SpawnCarWithMotor(2);
        else if(!autoM2.letMe)
            SpawnCarWithMotor(0);
        else if (!autoM3.letMe)
            SpawnCarWithMotor(1);
        else
        {
            Invoke("MSpawn", 0.1f);
            return;
        }
    }

    public void SpawnCarWithMotor(int num)
    {
        myMotorManager.startSpawn(num);
        // Clears any pending MSpawn so that only one scheduled loop runs, then picks the next
        // delay between motor_min_time and motor_max_time.
        CancelInvoke("MSpawn");
        Invoke("MSpawn", Random.Range(songSelect.motor_min_time, songSelect.motor_max_time));
    }

    public void generateCars()
    {
        allCars = new GameObject[20];
        var z = 0;
        for (var i = 0; i < allCars.Length; i++)
        {
            allCars[i] = Instantiate(cars[z], new Vector3(100f, 100f, 100f), cars[z].transform.rotation, carsParent);
            // A factor of 1 keeps prefab size; 1.5 would make every pooled car half again as
            // large.
            allCars[i].transform.localScale = allCars[i].transform.localScale * enemy_cars_scale_factor;
            z++;
            if (z >= cars.Length)
            {
                z = 0;
            }
        }
    }

    public void SpawnCar()
    {
        var xcoord = 0f;

        // Lanes rotate Mid, Right, Left, Mid… starting from Mid because laneIndex begins at 0 and
        // increments first.
        laneIndex++;
        if (laneIndex > 2)
            laneIndex = 0;
        var myl = CarLine.Mid;
        switch (laneIndex)
        {
            case 0:
                xcoord = -0.326f;
                myl = CarLine.Left;
                break;
            case 1:
                xcoord = 0f;
                myl = CarLine.Mid;
                break;
            case 2:
                xcoord = 0.326f;
                myl = CarLine.Right;
                break;
        }

        for (var i = 0; i < allCars.Length; i++)
        {
            if (!allCars[i].activeSelf)
            {
                allCars[i].GetComponent<Cars>().carLine = myl;
                allCars[i].transform.position = new Vector3(xcoord, 0.5f, hole.position.z + 3);
                allCars[i].SetActive(true);
                break;
            }
        }
    }

    private void SetKeys(string songName)
    {
        // Each Space press stores the song time under songName plus a counter, so the third press
        // for "A" writes "A3"; the counter starts at 1.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            index++;
            PlayerPrefs.SetFloat(songName + index, syncSource.time);
            PlayerPrefs.SetInt(songName + "index", index);
            print(songName + index + ":  " + syncSource.time);
        }
    }

    public void LoadKeys()
    {
        keys = new List<float>();
        freeTimes = new List<float>();
        // activelvl indexes order, which maps it to a song entry whose text file holds the beat
        // times.
        txtLines = TextAssetToList(songSelect.songs[songSelect.order[PlayerPrefs.GetInt("activelvl")]].txtFile);
        foreach (var item in txtLines)
        {
            // Each line must parse as a number; empty lines are left out by TextAssetToList.
            keys.Add((float) System.Convert.ToDouble(item, CultureInfo.InvariantCulture));
        }

        for (var i = 0; i < keys.Count; i++)
        {
            if (i != 0)
            {
                // A gap over 1.3 s marks free space 0.5 s after the earlier key: keys 2.0 and 4.0
                // add 2.5.
                if (keys[i] - keys[i - 1] > 1.3f)
                {
                    freeTimes.Add(keys[i - 1] + 0.5f);
                }
            }
        }
    }

    private List<string> TextAssetToList(TextAsset ta)
    {
        var lines = new List<string>();
        var splitter = new[] {'\n'};

        // Splits only on '\n', so lines from Windows line endings keep a trailing '\r'.
        var arrstr = ta.text.Split(splitter, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (var item in arrstr)
        {
            lines.Add(item);
        }

        return lines;
    }
}
