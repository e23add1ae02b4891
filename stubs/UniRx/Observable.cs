// Stand-in for UniRx's Observable (timers and frame observables on the engine loop, Select/SelectMany/WhenAll), Subscribe, ObserveEveryValueChanged and AsAsyncOperationObservable; own code written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    /// <summary>Observable whose Subscribe runs a function (cold: each subscription starts its own work).</summary>
    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> m_subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
        {
            m_subscribe = subscribe;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return m_subscribe(observer) ?? Disposable.Empty;
        }
    }

    public static partial class Observable
    {
        internal static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
        {
            return new AnonymousObservable<T>(subscribe);
        }

        internal static IObservable<T> Return<T>(T value)
        {
            return Create<T>(o =>
            {
                o.OnNext(value);
                o.OnCompleted();
                return null;
            });
        }

        internal static IObservable<T> Empty<T>()
        {
            return Create<T>(o =>
            {
                o.OnCompleted();
                return null;
            });
        }

        // ---- time and frames ----

        /// <summary>Emits 0 once dueTime of scaled time has passed (at the earliest on the next frame), then completes.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return TimerCore(dueTime, null);
        }

        /// <summary>Emits 0 after dueTime, then 1, 2, ... every period (at most once per frame); never completes.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period)
        {
            return TimerCore(dueTime, period);
        }

        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period, IScheduler scheduler)
        {
            // The scheduler argument is ignored, so the timer always counts scaled frame time on
            // the update loop. UniRx runs it on the scheduler given, such as one that ignores time
            // scale.
            return TimerCore(dueTime, period);
        }

        private static IObservable<long> TimerCore(TimeSpan dueTime, TimeSpan? period)
        {
            return Create<long>(o =>
            {
                double elapsed = 0;
                double next = Math.Max(dueTime.TotalSeconds, 0);
                long count = 0;
                return FrameRunner.Add(FrameCountType.Update, () =>
                {
                    elapsed += Time.deltaTime;
                    if (elapsed + 1e-5 < next)
                    {
                        return true;
                    }
                    o.OnNext(count++);
                    if (period == null)
                    {
                        o.OnCompleted();
                        return false;
                    }
                    next += Math.Max(period.Value.TotalSeconds, 0);
                    return true;
                });
            });
        }

        /// <summary>Emits 0 after the given number of frames (at least one), then completes.</summary>
        public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            // A FrameCountType.FixedUpdate item is stepped on Update here, because FrameRunner
            // puts every type but EndOfFrame on the update list, whereas UniRx steps it in
            // FixedUpdate. The same holds for NextFrame and ObserveEveryValueChanged.
            return Create<long>(o =>
            {
                int frames = 0;
                return FrameRunner.Add(frameCountType, () =>
                {
                    if (++frames < dueTimeFrameCount)
                    {
                        return true;
                    }
                    o.OnNext(0);
                    o.OnCompleted();
                    return false;
                });
            });
        }

        /// <summary>Emits Unit on the next frame, then completes.</summary>
        public static IObservable<Unit> NextFrame(FrameCountType frameCountType = FrameCountType.Update)
        {
            return Create<Unit>(o => FrameRunner.Add(frameCountType, () =>
            {
                o.OnNext(Unit.Default);
                o.OnCompleted();
                return false;
            }));
        }

        /// <summary>Emits 0, 1, 2, ... on each frame's update from the next frame on.</summary>
        public static IObservable<long> EveryUpdate()
        {
            return EveryCycle(FrameCountType.Update);
        }

        /// <summary>Emits 0, 1, 2, ... each frame after LateUpdate, from the next frame on.</summary>
        public static IObservable<long> EveryLateUpdate()
        {
            return EveryCycle(FrameCountType.EndOfFrame);
        }

        private static IObservable<long> EveryCycle(FrameCountType type)
        {
            return Create<long>(o =>
            {
                long count = 0;
                return FrameRunner.Add(type, () =>
                {
                    o.OnNext(count++);
                    return true;
                });
            });
        }

        // ---- composition ----

        /// <summary>Emits, once every source has completed, the array of their last values (in order), then completes.</summary>
        public static IObservable<T[]> WhenAll<T>(params IObservable<T>[] sources)
        {
            return Create<T[]>(o =>
            {
                if (sources.Length == 0)
                {
                    o.OnNext(new T[0]);
                    o.OnCompleted();
                    return null;
                }
                T[] values = new T[sources.Length];
                int remaining = sources.Length;
                bool failed = false;
                CompositeDisposable subscriptions = new CompositeDisposable();
                for (int i = 0; i < sources.Length && !failed; i++)
                {
                    int index = i;
                    subscriptions.Add(sources[i].Subscribe(new AnonymousObserver<T>(
                        v => values[index] = v,
                        e =>
                        {
                            failed = true;
                            subscriptions.Dispose();
                            o.OnError(e);
                        },
                        () =>
                        {
                            if (--remaining == 0)
                            {
                                o.OnNext(values);
                                o.OnCompleted();
                            }
                        })));
                }
                return subscriptions;
            });
        }

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
        {
            return Create<TR>(o => source.Subscribe(new AnonymousObserver<T>(
                v =>
                {
                    TR r;
                    try
                    {
                        r = selector(v);
                    }
                    catch (Exception e)
                    {
                        o.OnError(e);
                        return;
                    }
                    o.OnNext(r);
                },
                o.OnError,
                o.OnCompleted)));
        }

        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
        {
            return source.SelectMany(selector, (v, r) => r);
        }

        /// <summary>For each source value subscribes to the collection it selects and emits resultSelector(value, item) per item; completes when the source and every collection have.</summary>
        public static IObservable<TR> SelectMany<T, TC, TR>(this IObservable<T> source, Func<T, IObservable<TC>> collectionSelector, Func<T, TC, TR> resultSelector)
        {
            return Create<TR>(o =>
            {
                CompositeDisposable subscriptions = new CompositeDisposable();
                int active = 1;
                Action<Exception> fail = e =>
                {
                    subscriptions.Dispose();
                    o.OnError(e);
                };
                Action done = () =>
                {
                    if (--active == 0)
                    {
                        o.OnCompleted();
                    }
                };
                subscriptions.Add(source.Subscribe(new AnonymousObserver<T>(
                    v =>
                    {
                        IObservable<TC> inner;
                        try
                        {
                            inner = collectionSelector(v);
                        }
                        catch (Exception e)
                        {
                            fail(e);
                            return;
                        }
                        active++;
                        subscriptions.Add(inner.Subscribe(new AnonymousObserver<TC>(
                            c =>
                            {
                                TR r;
                                try
                                {
                                    r = resultSelector(v, c);
                                }
                                catch (Exception e)
                                {
                                    fail(e);
                                    return;
                                }
                                o.OnNext(r);
                            },
                            fail,
                            done)));
                    },
                    fail,
                    done)));
                return subscriptions;
            });
        }
    }

    public static class ObservableExtensions
    {
        /// <summary>onNext only; an OnError is rethrown to whoever raised it.</summary>
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, null, null));
        }
    }

    public static class ObserveExtensions
    {
        /// <summary>
        /// Emits the selected value at once, then polls it every frame and emits it when it changed
        /// (EqualityComparer default). Completes when the source, if a UnityEngine.Object, is destroyed.
        /// </summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector, FrameCountType frameCountType = FrameCountType.Update, bool fastDestroyCheck = false) where TSource : class
        {
            // fastDestroyCheck is ignored, so a destroyed UnityEngine.Object is noticed only on
            // the next poll. UniRx, given true, also completes the sequence from the object's
            // OnDestroy.
            return Observable.Create<TProperty>(o =>
            {
                UnityEngine.Object unityObject = source as UnityEngine.Object;
                bool isUnity = unityObject is object;
                if (source == null || (isUnity && unityObject == null))
                {
                    o.OnCompleted();
                    return null;
                }
                EqualityComparer<TProperty> comparer = EqualityComparer<TProperty>.Default;
                TProperty last = propertySelector(source);
                o.OnNext(last);
                return FrameRunner.Add(frameCountType, () =>
                {
                    if (isUnity && unityObject == null)
                    {
                        o.OnCompleted();
                        return false;
                    }
                    TProperty current = propertySelector(source);
                    if (!comparer.Equals(current, last))
                    {
                        last = current;
                        o.OnNext(current);
                    }
                    return true;
                });
            });
        }
    }

    public static class AsyncOperationExtensions
    {
        /// <summary>Emits the operation once it is done (at once if it already is), then completes; reports progress each frame meanwhile.</summary>
        public static IObservable<T> AsAsyncOperationObservable<T>(this T asyncOperation, IProgress<float> progress = null) where T : AsyncOperation
        {
            return Observable.Create<T>(o =>
            {
                Func<bool> poll = () =>
                {
                    if (!asyncOperation.isDone)
                    {
                        progress?.Report(asyncOperation.progress);
                        return true;
                    }
                    progress?.Report(1f);
                    o.OnNext(asyncOperation);
                    o.OnCompleted();
                    return false;
                };
                return poll() ? FrameRunner.Add(FrameCountType.Update, poll) : null;
            });
        }
    }
}
