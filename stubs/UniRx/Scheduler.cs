// Stand-in for UniRx's main-thread schedulers: work runs in engine frames, due by the engine clock.
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using UnityEngine;

namespace UniRx
{
    public static class Scheduler
    {
        internal static readonly IScheduler MainThread = new EngineScheduler(() => Time.time);
        public static readonly IScheduler MainThreadIgnoreTimeScale = new EngineScheduler(() => Time.unscaledTime);
    }

    // While an item runs, Now is its due time, so work it schedules again keeps an exact period.
    sealed class EngineScheduler : IScheduler
    {
        sealed class Item
        {
            public DateTimeOffset due;
            public SingleAssignmentDisposable handle;
            public Func<IDisposable> run;
        }

        readonly Func<float> clock;
        readonly List<Item> queue = new List<Item>();
        DateTimeOffset? running;
        DateTimeOffset last;

        public EngineScheduler(Func<float> clock)
        {
            this.clock = clock;
            Engine.Frame += RunDue;
        }

        public DateTimeOffset Now { get { return running ?? Sync(); } }

        // The clock in whole microseconds; when it goes back (an engine Reset) the pending work is dropped.
        DateTimeOffset Sync()
        {
            var now = DateTimeOffset.UnixEpoch.AddTicks((long)Math.Round(clock() * 1e6) * 10);
            if (now < last)
                queue.Clear();
            return last = now;
        }

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, TimeSpan.Zero, action);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, Now + dueTime, action);
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            var item = new Item { due = dueTime, handle = new SingleAssignmentDisposable(), run = () => action(this, state) };
            queue.Add(item);
            return item.handle;
        }

        // Runs what is due, earliest first (in order of scheduling at equal times), including work it schedules.
        void RunDue()
        {
            var now = Sync();
            for (;;)
            {
                queue.RemoveAll(i => i.handle.IsDisposed);
                Item next = null;
                foreach (var i in queue)
                    if (i.due <= now && (next == null || i.due < next.due))
                        next = i;
                if (next == null)
                    return;
                queue.Remove(next);
                running = next.due;
                try
                {
                    next.handle.Disposable = next.run();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    running = null;
                }
            }
        }
    }
}
