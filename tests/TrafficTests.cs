/*
 * Checks the traffic built from the beat map: the parsed beat times, trucks in the free slots
 * after long gaps, cars spawned ahead of each beat in rotating lanes and scaled by remote config,
 * and the motorbike's choice of a free lane.
 */
using System.Collections.Generic;
using Firebase.RemoteConfig;
using Xunit;

public class TrafficTests : GameTest
{
    [Fact]
    public void BeatMapGivesKeysAndAHeavySlotAfterEachLongGap()
    {
        // At 100 percent every free slot gets a truck.
        Get<SongSelectMenu>("SongSelect").heavy_percent = 100;
        Run("wait 0.02");
        // The file ends with a newline; its empty last line is left out.
        Assert.Equal(new[] {1f, 1.5f, 2f, 2.5f, 4f, 4.5f, 5f, 6.5f, 7f, 7.5f, 8f, 9.5f}, Get<MusicalGenerate>("MusicalGenerate").keys);
        // Free slots at 3.0, 5.5 and 8.5 s, each spawned one gap (1 s) before.
        Run("wait 1.95");
        // The checks fall at 1.97, 2.07, 4.57 and 7.57 s, just either side of the spawns at 2.0,
        // 4.5 and 7.5 s.
        Assert.Equal(0, ActiveCount("Truck(Clone)"));
        Run("wait 0.1");
        Assert.Equal(1, ActiveCount("Truck(Clone)"));
        Run("wait 2.5");
        Assert.Equal(2, ActiveCount("Truck(Clone)"));
        Run("wait 3");
        Assert.Equal(3, ActiveCount("Truck(Clone)"));
    }

    [Fact]
    public void NoHeavyVehicleAtZeroPercent()
    {
        Get<SongSelectMenu>("SongSelect").heavy_percent = 0;
        Run("wait 10");
        Assert.Equal(0, ActiveCount("Truck(Clone)"));
    }

    [Fact]
    public void CarsComeOneGapBeforeEachBeatInLanesMidRightLeftFromAFullPool()
    {
        // The scale factor is set before the first frame, so the first car already comes out 1.5
        // times as large.
        FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object> {{"enemy_cars_scale_factor", 1.5}});
        var generate = Get<MusicalGenerate>("MusicalGenerate");
        Run("wait 0.02");
        Assert.Equal(1, ActiveCount("Car(Clone)"));
        Assert.Equal(1.5f, generate.allCars[0].transform.localScale.x);
        Assert.Equal(3, generate.allCars[0].transform.position.z, 1);
        // The beats at 1, 1.5 and 2 s spawn cars at 0, 0.5 and 1.0 s, giving one car at 0.47 s and
        // three at 1.07 s.
        Run("wait 0.45");
        Assert.Equal(1, ActiveCount("Car(Clone)"));
        Run("wait 0.6");
        Assert.Equal(new[] {CarLine.Mid, CarLine.Right, CarLine.Left},
            new[] {generate.allCars[0].GetComponent<Cars>().carLine, generate.allCars[1].GetComponent<Cars>().carLine, generate.allCars[2].GetComponent<Cars>().carLine});
        Assert.Equal(new[] {0f, 0.326f, -0.326f}, new[] {generate.allCars[0].transform.position.x, generate.allCars[1].transform.position.x, generate.allCars[2].transform.position.x});
        for (var i = 0; i < 20; i++)
        {
            Run("click MusicalGenerate SpawnCar");
        }

        // Twenty more spawns on top of three active cars leave exactly 20 active, not 23.
        Assert.Equal(20, ActiveCount("Car(Clone)"));
    }

    [Fact]
    public void MotorbikeTakesTheFirstFreeLaneAndRetriesWhileAllAreTaken()
    {
        Run("wait 0.02");
        Assert.True(Active("Motor"));
        Assert.Equal(0.326f, X("Motor"));
        // The next spawn comes 4 to 6 s later, on the left while the right is taken.
        Run("enter MotorSpawnRight Car", "wait 3.9");
        // At 3.92 s the first motorbike is still the one on the right; by 6.12 s the next has come
        // on the left.
        Assert.Equal(0.326f, X("Motor"));
        Run("wait 2.2");
        Assert.Equal(-0.326f, X("Motor"));
        // With all three spawn points taken the motorbike stays where it is; freeing the middle
        // one lets a retry place it at x 0 within 0.15 s.
        Run("enter MotorSpawnLeft Car", "enter MotorSpawnMid Car", "wait 6.2");
        Assert.Equal(-0.326f, X("Motor"));
        Run("exit MotorSpawnMid Car", "wait 0.15");
        Assert.Equal(0f, X("Motor"));
    }
}
