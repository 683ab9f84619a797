// Stand-in for UniRx (Reactive Extensions for Unity): Observable.Timer, RepeatUntilDestroy,
// SelectMany, the Subscribe overloads, ObservableWWW.Get / GetWWW and the AudioClip
// WaitLoadCompleteAsync extension, on System.IObservable / IObserver. Timers and downloads run
// on the engine's frames in virtual time (through the hidden plugin runner), never on threads.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;
using PluginStandIns;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>Sends 0 once dueTime of game time has passed (at the earliest on the next frame), then completes.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return new AnonymousObservable<long>(observer =>
                PluginRunner.After((float)dueTime.TotalSeconds, () =>
                {
                    observer.OnNext(0L);
                    observer.OnCompleted();
                }));
        }

        /// <summary>
        /// Subscribes to the source again each time it completes, until the GameObject is
        /// destroyed; then it completes, and values that arrive after the destruction are dropped.
        /// </summary>
        public static IObservable<T> RepeatUntilDestroy<T>(this IObservable<T> source, GameObject target)
        {
            return new AnonymousObservable<T>(observer =>
            {
                bool disposed = false, subscribing = false, completedWhileSubscribing = false;
                IDisposable current = null;
                Action subscribeOnce = null;
                Action onSourceCompleted = () =>
                {
                    if (disposed) return;
                    if (subscribing) { completedWhileSubscribing = true; return; }
                    subscribeOnce();
                };
                subscribeOnce = () =>
                {
                    if (disposed) return;
                    if (target == null) { disposed = true; observer.OnCompleted(); return; }
                    subscribing = true;
                    completedWhileSubscribing = false;
                    current = source.Subscribe(new AnonymousObserver<T>(
                        x =>
                        {
                            if (disposed) return;
                            if (target == null)
                            {
                                disposed = true;
                                if (current != null) current.Dispose();
                                observer.OnCompleted();
                                return;
                            }
                            observer.OnNext(x);
                        },
                        e => { if (!disposed) { disposed = true; observer.OnError(e); } },
                        onSourceCompleted));
                    subscribing = false;
                    // A source that finished at once is taken up again on the next frame, not in a loop.
                    if (completedWhileSubscribing) PluginRunner.NextFrame(() => subscribeOnce());
                };
                subscribeOnce();
                return new ActionDisposable(() =>
                {
                    disposed = true;
                    if (current != null) current.Dispose();
                });
            });
        }

        /// <summary>Maps each value to an observable and merges what they send; completes when all have completed.</summary>
        public static IObservable<TResult> SelectMany<T, TResult>(this IObservable<T> source, Func<T, IObservable<TResult>> selector)
        {
            return new AnonymousObservable<TResult>(observer =>
            {
                var subscriptions = new List<IDisposable>();
                int active = 1;
                Action oneCompleted = () => { if (--active == 0) observer.OnCompleted(); };
                subscriptions.Add(source.Subscribe(new AnonymousObserver<T>(
                    x =>
                    {
                        IObservable<TResult> inner;
                        try { inner = selector(x); }
                        catch (Exception e) { observer.OnError(e); return; }
                        active++;
                        subscriptions.Add(inner.Subscribe(new AnonymousObserver<TResult>(observer.OnNext, observer.OnError, oneCompleted)));
                    },
                    observer.OnError,
                    oneCompleted)));
                return new ActionDisposable(() => { foreach (IDisposable d in subscriptions.ToArray()) d.Dispose(); });
            });
        }

        /// <summary>Maps each value.</summary>
        internal static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
        {
            return new AnonymousObservable<TResult>(observer => source.Subscribe(new AnonymousObserver<T>(
                x =>
                {
                    TResult r;
                    try { r = selector(x); }
                    catch (Exception e) { observer.OnError(e); return; }
                    observer.OnNext(r);
                },
                observer.OnError,
                observer.OnCompleted)));
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, Rethrow, Nothing));
        }
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, onError, Nothing));
        }
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, Rethrow, onCompleted));
        }
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, onError, onCompleted));
        }

        // With no error handler an error is thrown on; the frame loop logs it (as the engine would).
        static void Rethrow(Exception e) { ExceptionDispatchInfo.Capture(e).Throw(); }
        static void Nothing() { }
    }

    /// <summary>Web requests as observables, through the engine's WWW; the answer comes on the next frame.</summary>
    public static class ObservableWWW
    {
        /// <summary>The body text; an error (www.error) arrives as a WWWErrorException.</summary>
        public static IObservable<string> Get(string url)
        {
            return GetWWW(url).Select(www => www.text);
        }

        /// <summary>The finished WWW; an error (www.error) arrives as a WWWErrorException.</summary>
        public static IObservable<WWW> GetWWW(string url)
        {
            return new AnonymousObservable<WWW>(observer => PluginRunner.NextFrame(() =>
            {
                var www = new WWW(url);
                if (!string.IsNullOrEmpty(www.error))
                {
                    observer.OnError(new WWWErrorException(www));
                    return;
                }
                observer.OnNext(www);
                observer.OnCompleted();
            }));
        }
    }

    /// <summary>A failed web request: the WWW and its error text.</summary>
    public class WWWErrorException : Exception
    {
        public WWW WWW { get; private set; }
        public string RawErrorMessage { get; private set; }
        public string Text { get; private set; }

        public WWWErrorException(WWW www) : base(www.error)
        {
            WWW = www;
            RawErrorMessage = www.error;
            Text = www.text;
        }

        public override string ToString()
        {
            return GetType().FullName + ": " + RawErrorMessage + " (" + WWW.url + ")";
        }
    }

    public static class AudioClipExtensions
    {
        /// <summary>
        /// Sends the clip, then completes, once its data is loaded (checked each frame from the
        /// next one); a clip whose load failed sends an error.
        /// </summary>
        public static IObservable<AudioClip> WaitLoadCompleteAsync(this AudioClip clip)
        {
            return new AnonymousObservable<AudioClip>(observer => PluginRunner.Schedule(() =>
            {
                if (clip == null) { observer.OnError(new ArgumentNullException("clip")); return true; }
                if (clip.loadState == AudioDataLoadState.Failed) { observer.OnError(new Exception("AudioClip load failed: " + clip.name)); return true; }
                if (clip.loadState != AudioDataLoadState.Loaded) return false;
                observer.OnNext(clip);
                observer.OnCompleted();
                return true;
            }));
        }
    }

    sealed class ActionDisposable : IDisposable
    {
        Action action;
        public ActionDisposable(Action action) { this.action = action; }
        public void Dispose()
        {
            Action a = action;
            action = null;
            if (a != null) a();
        }
    }

    sealed class AnonymousObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext;
        readonly Action<Exception> onError;
        readonly Action onCompleted;
        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            this.onNext = onNext;
            this.onError = onError;
            this.onCompleted = onCompleted;
        }
        public void OnNext(T value) { onNext(value); }
        public void OnError(Exception error) { onError(error); }
        public void OnCompleted() { onCompleted(); }
    }

    /// <summary>
    /// An observable made from a subscribe function. Each subscription passes on nothing after
    /// it ended (error or completion) or was disposed, and disposing it cancels the source's work.
    /// </summary>
    sealed class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;
        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            var sink = new Sink(observer);
            IDisposable upstream = subscribe(sink);
            sink.SetUpstream(upstream);
            return sink;
        }

        sealed class Sink : IObserver<T>, IDisposable
        {
            IObserver<T> downstream;
            IDisposable upstream;
            bool stopped;

            public Sink(IObserver<T> downstream) { this.downstream = downstream; }

            public void SetUpstream(IDisposable d)
            {
                if (stopped) { if (d != null) d.Dispose(); }
                else upstream = d;
            }
            public void OnNext(T value) { if (!stopped) downstream.OnNext(value); }
            public void OnError(Exception error)
            {
                if (stopped) return;
                IObserver<T> d = downstream;
                Stop();
                d.OnError(error);
            }
            public void OnCompleted()
            {
                if (stopped) return;
                IObserver<T> d = downstream;
                Stop();
                d.OnCompleted();
            }
            public void Dispose() { Stop(); }

            void Stop()
            {
                stopped = true;
                IDisposable u = upstream;
                upstream = null;
                if (u != null) u.Dispose();
            }
        }
    }
}
