// Stands in for UniRx: Subject, Subscribe with an action, and the Timer and EveryApplicationPause
// streams, run on the main loop from one hidden MonoBehaviour kept across scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UniRx
{
  /// <summary>
  /// Unlike UniRx's Subject, OnError and OnCompleted do not end this one. Observers stay
  /// subscribed, later OnNext calls still reach them, and a new subscriber is never told the
  /// subject ended.
  /// </summary>
  public class Subject<T> : IObservable<T>, IObserver<T>
  {
    private readonly List<IObserver<T>> observers = new List<IObserver<T>>();

    public IDisposable Subscribe(IObserver<T> observer)
    {
      observers.Add(observer);
      return new Subscription(() => observers.Remove(observer));
    }

    public void OnNext(T value)
    {
      foreach (IObserver<T> observer in observers.ToList()) observer.OnNext(value);
    }

    public void OnError(Exception error)
    {
      foreach (IObserver<T> observer in observers.ToList()) observer.OnError(error);
    }

    public void OnCompleted()
    {
      foreach (IObserver<T> observer in observers.ToList()) observer.OnCompleted();
    }
  }

  public static class ObservableExtensions
  {
    public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(new ActionObserver<T>(onNext));

    private class ActionObserver<T> : IObserver<T>
    {
      private readonly Action<T> onNext;

      public ActionObserver(Action<T> onNext) => this.onNext = onNext;

      public void OnNext(T value) => onNext(value);

      public void OnError(Exception error) => throw error;

      public void OnCompleted()
      {
      }
    }
  }

  internal sealed class Subscription : IDisposable
  {
    private Action dispose;

    public Subscription(Action dispose) => this.dispose = dispose;

    public void Dispose()
    {
      dispose?.Invoke();
      dispose = null;
    }
  }

  public static class Observable
  {
    private static readonly Subject<bool> pauses = new Subject<bool>();
    private static readonly List<PendingTimer> timers = new List<PendingTimer>();

    /// <summary>
    /// Emits 0 once, that much game time after each subscription.
    /// </summary>
    public static IObservable<long> Timer(TimeSpan dueTime) => new TimerSource((float)dueTime.TotalSeconds);

    public static IObservable<bool> EveryApplicationPause() => pauses;

    [RuntimeInitializeOnLoadMethod]
    private static void CreateDriver()
    {
      timers.Clear();
      GameObject host = new GameObject("[UniRx]");
      UnityEngine.Object.DontDestroyOnLoad(host);
      host.AddComponent<Driver>();
    }

    private class PendingTimer
    {
      public float due;
      public IObserver<long> observer;
    }

    private class TimerSource : IObservable<long>
    {
      private readonly float seconds;

      public TimerSource(float seconds) => this.seconds = seconds;

      public IDisposable Subscribe(IObserver<long> observer)
      {
        PendingTimer timer = new PendingTimer { due = Time.time + seconds, observer = observer };
        timers.Add(timer);
        return new Subscription(() => timers.Remove(timer));
      }
    }

    private class Driver : MonoBehaviour
    {
      private void Update()
      {
        foreach (PendingTimer timer in timers.Where(t => t.due <= Time.time).ToList())
        {
          timers.Remove(timer);
          timer.observer.OnNext(0L);
          timer.observer.OnCompleted();
        }
      }

      private void OnApplicationPause(bool paused) => pauses.OnNext(paused);
    }
  }
}
