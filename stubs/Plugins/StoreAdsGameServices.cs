// Stand-ins for the device services that AppDelegate uses: the app store's in-app billing
// (Store), the banner ad network (BannerAd) and the game services' sign-in and leaderboards
// (GameServices). Nothing leaves the machine; each answer comes on the next frame and is logged.
using System;
using System.Collections.Generic;
using UnityEngine;
using PluginStandIns;

/// <summary>In-app purchases: every purchase answers Paid (false unless a test sets it).</summary>
public static class Store
{
    /// <summary>Whether purchases go through; false unless a test sets it.</summary>
    public static bool Paid;

    /// <summary>Prices shown for products; a product not listed costs DefaultPrice.</summary>
    public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    public const string DefaultPrice = "¥120";

    /// <summary>Whether Setup was called.</summary>
    public static bool IsSetUp { get; private set; }

    /// <summary>Connects to the store (AppDelegate calls it at start): logs "[store] set up" the first time.</summary>
    public static void Setup()
    {
        if (IsSetUp) return;
        IsSetUp = true;
        Debug.Log("[store] set up");
    }

    /// <summary>Buys the product: on the next frame logs "[store] &lt;productId&gt; paid|unpaid" and answers done(Paid).</summary>
    public static void Purchase(string productId, Action<bool> done)
    {
        PluginRunner.NextFrame(() =>
        {
            bool paid = Paid;
            Debug.Log("[store] " + productId + (paid ? " paid" : " unpaid"));
            if (done != null) done(paid);
        });
    }

    /// <summary>The product's price as the store shows it, such as "¥120".</summary>
    public static string Price(string productId)
    {
        string price;
        return productId != null && Prices.TryGetValue(productId, out price) ? price : DefaultPrice;
    }

    /// <summary>Not set up, purchases unpaid again and the price list emptied (a new game, for the host and tests).</summary>
    public static void Reset() { Paid = false; Prices.Clear(); IsSetUp = false; }
}

/// <summary>The banner ad: shown or removed, logged.</summary>
public static class BannerAd
{
    public static void Show()
    {
        Debug.Log("[ad] banner shown");
    }

    public static void Remove()
    {
        Debug.Log("[ad] banner removed");
    }
}

/// <summary>Game services (sign-in, leaderboards): sign-in is always refused here, so nothing is ever signed in.</summary>
public static class GameServices
{
    /// <summary>Asks to sign in: refused; on the next frame logs "[games] sign-in refused" and answers done(false).</summary>
    public static void SignIn(Action<bool> done)
    {
        PluginRunner.NextFrame(() =>
        {
            Debug.Log("[games] sign-in refused");
            if (done != null) done(false);
        });
    }

    /// <summary>Sends a score to a leaderboard: refused (not signed in); answered on the next frame.</summary>
    public static void ReportScore(long score, string board, Action<bool> done)
    {
        PluginRunner.NextFrame(() =>
        {
            Debug.Log("[games] score " + score + " to " + board + " refused (not signed in)");
            if (done != null) done(false);
        });
    }

    public static void ShowLeaderboard()
    {
        Debug.Log("[games] leaderboard not shown (not signed in)");
    }
}
