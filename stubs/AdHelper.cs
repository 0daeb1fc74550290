// Plain stand-in for the ads SDK: no ad is shown; it prints that one was and calls the success callback.
using System;

public enum RewardType
{
    Ruby
}

public class AdHelper
{
    public static AdHelper Instance { get; } = new AdHelper();
    public bool RewardVideoAvailable => true;

    public void ShowRewardVideo(RewardType type, Action onWatched, Action onFailed)
    {
        Console.WriteLine("ad: rewarded video shown (" + type + ")");
        onWatched();
    }

    public void ShowInterstitial(Action onClosed)
    {
        Console.WriteLine("ad: interstitial shown");
        onClosed();
    }
}
