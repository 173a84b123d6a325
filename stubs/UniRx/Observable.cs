// Stand-in for UniRx's Observable, Subscribe, AddTo, CompositeDisposable and ReactiveProperty; the work is handed on to System.Reactive.
using System;
using System.Reactive.Concurrency;

namespace UniRx
{
    public static class Observable
    {
        // Without a scheduler the timer runs on scaled engine time.
        public static IObservable<long> Timer(TimeSpan dueTime, IScheduler scheduler = null)
        {
            return System.Reactive.Linq.Observable.Timer(dueTime, scheduler ?? Scheduler.MainThread);
        }

        public static IObservable<long> Interval(TimeSpan period, IScheduler scheduler)
        {
            return System.Reactive.Linq.Observable.Interval(period, scheduler);
        }
    }

    public static class ObservableExtensions
    {
        // Non-generic, so a file that imports System too picks this one over System.ObservableExtensions.Subscribe<T>.
        public static IDisposable Subscribe(this IObservable<long> source, Action<long> onNext)
        {
            return System.ObservableExtensions.Subscribe(source, onNext);
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }
    }

    public class CompositeDisposable : IDisposable
    {
        readonly System.Reactive.Disposables.CompositeDisposable disposables = new System.Reactive.Disposables.CompositeDisposable();

        public void Add(IDisposable item) { disposables.Add(item); }

        // Disposes what it holds and stays usable.
        public void Clear() { disposables.Clear(); }

        public void Dispose() { disposables.Dispose(); }
    }

    public class ReactiveProperty<T>
    {
        public T Value { get; set; }
    }
}
