// Stand-in for the i-mobile ads SDK's Unity plugin (full-screen ads): nothing is fetched. An ad
// is ready only after SetReady(true) (a test or the host); then each started spot is announced to
// every observer GameObject (found by name) on the next frame with imobileSdkAdsSpotDidReady.
// show logs "[ad] i-mobile <spot> shown" and, on the next frame, sends imobileSdkAdsSpotDidShow
// and imobileSdkAdsSpotDidClose the same way. Setting IMOBILE_AD_READY=1 makes ads ready from the
// start (for a person at the Player).
using System.Collections.Generic;
using UnityEngine;
using PluginStandIns;

public static class IMobileSdkAdsUnityPlugin
{
    static readonly List<string> observers = new List<string>();
    static readonly List<string> registered = new List<string>();
    static readonly List<string> started = new List<string>();
    static bool ready = System.Environment.GetEnvironmentVariable("IMOBILE_AD_READY") == "1";

    /// <summary>
    /// Makes ads ready or not. Becoming ready announces every started spot to the observers on
    /// the next frame.
    /// </summary>
    public static void SetReady(bool value)
    {
        bool was = ready;
        ready = value;
        if (ready && !was)
            foreach (string spot in started) AnnounceReady(spot);
    }

    public static void addObserver(string gameObjectName)
    {
        if (!observers.Contains(gameObjectName)) observers.Add(gameObjectName);
    }

    public static void registerFullScreen(string publisherId, string mediaId, string spotId)
    {
        if (!registered.Contains(spotId)) registered.Add(spotId);
    }

    public static void start(string spotId)
    {
        if (!started.Contains(spotId)) started.Add(spotId);
        if (ready) AnnounceReady(spotId);
    }

    public static void show(string spotId)
    {
        if (!ready || !started.Contains(spotId))
        {
            Debug.Log("[ad] i-mobile " + spotId + " not ready, nothing shown");
            return;
        }
        Debug.Log("[ad] i-mobile " + spotId + " shown");
        PluginRunner.NextFrame(() =>
        {
            Tell("imobileSdkAdsSpotDidShow", spotId);
            Tell("imobileSdkAdsSpotDidClose", spotId);
        });
    }

    /// <summary>Forgets observers and spots and makes ads not ready (a new game, for the host and tests).</summary>
    public static void Reset()
    {
        observers.Clear();
        registered.Clear();
        started.Clear();
        ready = System.Environment.GetEnvironmentVariable("IMOBILE_AD_READY") == "1";
    }

    static void AnnounceReady(string spotId)
    {
        PluginRunner.NextFrame(() => { if (ready) Tell("imobileSdkAdsSpotDidReady", spotId); });
    }

    static void Tell(string message, string spotId)
    {
        foreach (string name in observers.ToArray())
        {
            GameObject target = GameObject.Find(name);
            if (target != null) target.SendMessage(message, spotId, SendMessageOptions.DontRequireReceiver);
        }
    }
}
