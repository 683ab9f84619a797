// Stands in for the frame-driven machinery inside the third-party plugins (UniRx's main-thread
// scheduler, LeanTween's update loop, the SDKs' callbacks that arrive on a later frame): one
// hidden MonoBehaviour on a DontDestroyOnLoad GameObject, made on first use, that runs the
// plugins' pending work once per engine frame in virtual time. Not part of any plugin's API.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PluginStandIns
{
    /// <summary>A piece of pending work; disposing it cancels it.</summary>
    internal sealed class PluginJob : IDisposable
    {
        internal Func<bool> step;
        internal int addedFrame;
        internal bool done;
        public void Dispose() { done = true; }
    }

    /// <summary>
    /// Runs each job once a frame, from the frame after it was added, until its step answers
    /// true (finished) or it is disposed. A step that throws is logged and dropped.
    /// </summary>
    internal sealed class PluginRunner : MonoBehaviour
    {
        internal const string ObjectName = "[PluginRunner]";
        static GameObject host;
        static readonly List<PluginJob> jobs = new List<PluginJob>();

        /// <summary>Adds work; step is called once a frame, from the next frame on, until it returns true.</summary>
        internal static PluginJob Schedule(Func<bool> step)
        {
            Ensure();
            var job = new PluginJob { step = step, addedFrame = Time.frameCount };
            jobs.Add(job);
            return job;
        }

        /// <summary>Runs the action once, on the next frame.</summary>
        internal static PluginJob NextFrame(Action action)
        {
            return Schedule(() => { action(); return true; });
        }

        /// <summary>Runs the action once, when virtual time reaches now + seconds (at the earliest on the next frame).</summary>
        internal static PluginJob After(float seconds, Action action)
        {
            float at = Time.time + seconds;
            return Schedule(() =>
            {
                if (Time.time < at - 1e-4f) return false;
                action();
                return true;
            });
        }

        /// <summary>Cancels every pending job.</summary>
        internal static void DropAll()
        {
            foreach (PluginJob job in jobs) job.done = true;
            jobs.Clear();
        }

        static void Ensure()
        {
            // The runner is a root object; when the engine forgot every object (Runtime.Reset, a
            // new "process") it is no longer found, and the work that belonged to it goes too.
            if (host != null && GameObject.Find("/" + ObjectName) == host) return;
            jobs.Clear();
            host = new GameObject(ObjectName);
            DontDestroyOnLoad(host);
            host.AddComponent<PluginRunner>();
        }

        void Update()
        {
            if (gameObject != host) return;
            int frame = Time.frameCount;
            // A snapshot: work added while this runs waits for the next frame.
            foreach (PluginJob job in jobs.ToArray())
            {
                if (job.done || job.addedFrame >= frame) continue;
                bool finished;
                try { finished = job.step(); }
                catch (Exception e) { finished = true; Debug.LogException(e); }
                if (finished) job.done = true;
            }
            jobs.RemoveAll(j => j.done);
        }
    }
}

namespace PluginStandIns
{
    /// <summary>For the host and tests: puts every plugin stand-in back to its starting state.</summary>
    public static class PluginHooks
    {
        /// <summary>
        /// Drops pending plugin work (timers, tweens, downloads, SDK callbacks) and resets the
        /// stand-ins' own state: open native dialogs, permission grants, ad readiness and
        /// observers, the store's Paid and prices, the movie ad's callback object.
        /// </summary>
        public static void ResetAll()
        {
            PluginRunner.DropAll();
            AlertViewController.Reset();
            UniAndroidPermission.Reset();
            IMobileSdkAdsUnityPlugin.Reset();
            AdfurikunMovieRewardUtility.Reset();
            Store.Reset();
        }
    }
}
