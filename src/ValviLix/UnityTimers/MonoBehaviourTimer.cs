/*
 * Coroutine timer on its own GameObject that either counts up every frame or counts down in fixed
 * steps. It reports progress through Elapsed and the end of a countdown through Finished.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ValviLix.UnityTimers
{
  public sealed class MonoBehaviourTimer : MonoBehaviour
  {
    private float timeLeft;
    private float timeSpent;

    public event Action Finished = () => { };
    public event Action<float> Elapsed = (a) => { };

    public float TimeLeft { get { return this.timeLeft; } }
    public float TimeSpent { get { return this.timeSpent; } }

    /// <summary>
    /// The object is activated first because a coroutine cannot start on an inactive GameObject. A
    /// coroutine already running is not stopped here; StopTimer is the call that ends it.
    /// </summary>
    public void StartTimer()
    {
      this.gameObject.SetActive(true);
      this.StartCoroutine(this.CountUp());
    }

    public void StartTimer(float delay, float step)
    {
      this.gameObject.SetActive(true);
      this.StartCoroutine(this.CountDown(delay, step));
    }

    /// <summary>
    /// Ends either count without raising Finished.
    /// </summary>
    public void StopTimer()
    {
      this.StopAllCoroutines();

      this.timeLeft = 0;
      this.timeSpent = 0;

      this.gameObject.SetActive(false);
    }

    private IEnumerator CountUp()
    {
      this.timeSpent = 0;

      while (true)
      {
        yield return null;

        this.timeSpent += Time.deltaTime;

        TimersHelper.SendEvent(this.Elapsed, this.timeSpent);
      }
    }

    /// <summary>
    /// Reports delay at once, then every step seconds reports the remainder while it stays above
    /// zero, and finally reports 0 and raises Finished. Example: delay 2.5 with step 1 reports 2.5,
    /// 1.5 and 0.5, then 0 after about 3 seconds.
    /// </summary>
    private IEnumerator CountDown(float delay, float step)
    {
      this.timeLeft = delay;
      TimersHelper.SendEvent(this.Elapsed, this.timeLeft);

      while (true)
      {
        yield return new WaitForSeconds(step);

        this.timeLeft = this.timeLeft - step;
        if (this.timeLeft > 0)
        {
          TimersHelper.SendEvent(this.Elapsed, this.timeLeft);
        }
        else
        {
          break;
        }
      }

      this.timeLeft = 0;
      TimersHelper.SendEvent(this.Elapsed, this.timeLeft);

      TimersHelper.SendEvent(this.Finished);
      this.gameObject.SetActive(false);
    }
  }
}
