using System;
using UnityEngine;

namespace ValviLix.UnityTimers
{
  /// <summary>
  /// Countdown for plain classes, in whole-second steps. It runs on a hidden MonoBehaviourTimer made in
  /// the scene where it starts, so leaving that scene stops it silently.
  /// </summary>
  public sealed class Timer
  {
    private const float Step = 1f;

    private MonoBehaviourTimer behaviour;
    private Action onDone;

    public event Action Finished;

    /// <summary>
    /// Time left: at the start, after each step and 0 at the end.
    /// </summary>
    public event Action<float> Elapsed;

    public float TimeLeft
    {
      get { return this.behaviour != null ? this.behaviour.TimeLeft : 0f; }
    }

    public void Start(float seconds)
    {
      this.Start(seconds, null);
    }

    /// <summary>
    /// (Re)starts the countdown; Finished and then onDone (may be null) follow at 0. A countdown still
    /// running is dropped without raising anything.
    /// </summary>
    public void Start(float seconds, Action onDone)
    {
      this.Stop();

      if (this.behaviour == null)
        this.behaviour = this.CreateBehaviour();

      this.onDone = onDone;
      this.behaviour.StartTimer(seconds, Math.Min(seconds, Step));
    }

    /// <summary>
    /// Stops the countdown without raising anything; TimeLeft becomes 0.
    /// </summary>
    public void Stop()
    {
      this.onDone = null;

      if (this.behaviour != null)
        this.behaviour.StopTimer();
    }

    private MonoBehaviourTimer CreateBehaviour()
    {
      var gameObject = new GameObject("Timer");

      var timer = gameObject.AddComponent<MonoBehaviourTimer>();
      timer.Elapsed += this.OnElapsed;
      timer.Finished += this.OnFinished;

      return timer;
    }

    private void OnElapsed(float timeLeft)
    {
      TimersHelper.SendEvent(this.Elapsed, timeLeft);
    }

    private void OnFinished()
    {
      var done = this.onDone;
      this.onDone = null;

      TimersHelper.SendEvent(this.Finished);
      TimersHelper.SendEvent(done);
    }
  }
}
