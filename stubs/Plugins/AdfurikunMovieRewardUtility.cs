// Stand-in for Adfurikun's movie reward utility (rewarded video ads): no video is fetched or
// played. A movie is prepared while the device has a network;
// playMovieReward logs "[ad] movie reward played" and, on the next frame, reports StartPlaying,
// FinishedPlaying and AdClose to the GameObject given to setMovieRewardSrcObject, each through
// SendMessage("MovieRewardCallback", ArrayList { (int)status, message, ad key }).
using System.Collections;
using UnityEngine;
using PluginStandIns;

public class AdfurikunMovieRewardUtility
{
    /// <summary>The statuses reported to MovieRewardCallback.</summary>
    public enum ADF_MovieStatus
    {
        PrepareSuccess = 1,
        StartPlaying = 2,
        FinishedPlaying = 3,
        FailedPlaying = 4,
        AdClose = 5,
    }

    const string AdKey = "movie_reward";
    static AdfurikunMovieRewardUtility instance_;
    GameObject source;

    public static AdfurikunMovieRewardUtility instance
    {
        get { return instance_ ?? (instance_ = new AdfurikunMovieRewardUtility()); }
    }

    /// <summary>Forgets the callback object (a new game, for the host and tests).</summary>
    public static void Reset() { instance_ = null; }

    public bool isPreparedMovieReward()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public void setMovieRewardSrcObject(GameObject gameObject)
    {
        source = gameObject;
    }

    public void playMovieReward()
    {
        GameObject target = source;
        if (!isPreparedMovieReward())
        {
            Debug.Log("[ad] movie reward not ready");
            PluginRunner.NextFrame(() => Report(target, ADF_MovieStatus.FailedPlaying));
            return;
        }
        Debug.Log("[ad] movie reward played");
        PluginRunner.NextFrame(() =>
        {
            Report(target, ADF_MovieStatus.StartPlaying);
            Report(target, ADF_MovieStatus.FinishedPlaying);
            Report(target, ADF_MovieStatus.AdClose);
        });
    }

    static void Report(GameObject target, ADF_MovieStatus status)
    {
        if (target == null) return;
        var vars = new ArrayList { (int)status, status.ToString(), AdKey };
        target.SendMessage("MovieRewardCallback", vars, SendMessageOptions.DontRequireReceiver);
    }
}
