// Stands in for the ad network and game-services plug-ins: each call prints a line; a rewarded video is watched one frame later.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AdsAndServices
{
    public static void ShowBanner() => Console.WriteLine("[ads] banner shown");
    public static void DestroyBanner() => Console.WriteLine("[ads] banner destroyed");
    public static void ShowInterstitial() => Console.WriteLine("[ads] interstitial shown");
    public static void ShowRewardedVideo(Action onWatched)
    {
        Console.WriteLine("[ads] rewarded video shown");
        NextFrame.Run(() => { Console.WriteLine("[ads] rewarded video watched"); onWatched?.Invoke(); });
    }
    public static void ShowLeaderboard() => Console.WriteLine("[services] leaderboard shown");
    public static void ShowAchievements() => Console.WriteLine("[services] achievements shown");
    public static void UpdateAchievement(string id) => Console.WriteLine("[services] achievement " + id + " unlocked");
    public static void ShowCrossPromotion() => Console.WriteLine("[services] cross-promotion shown");
}

// Runs actions at the end of the next frame (after Updates); a reset drops those still waiting.
static class NextFrame
{
    static List<Action> pending = new List<Action>(), ready = new List<Action>();
    static bool ticking;
    static NextFrame()
    {
        EngineHost.FrameTick += () =>
        {
            var due = ready; ready = pending; pending = new List<Action>();
            ticking = true;
            try { foreach (var a in due) a(); } finally { ticking = false; }
        };
        EngineHost.OnReset += () => { pending.Clear(); ready.Clear(); };
    }
    public static void Run(Action a) => (ticking ? ready : pending).Add(a);
}
