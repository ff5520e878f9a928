using System;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Services;
using UnityLibrary.View;
using ValviLix.UnityTimers;

namespace GoopEscape.Logic
{
    /// <summary>
    /// Cooldown of the free-coins video button. It lives for the whole run, so the countdown goes
    /// on across scenes; each VideoButtonTimerView asks for it with CheckTimer.
    /// </summary>
    public sealed class VideoButtonController : IService
    {
        /// <summary>
        /// Seconds between two rewarded videos (5 minutes).
        /// </summary>
        private const float RESTORE_TIME = 300f;

        private readonly Timer timer = new Timer();

        /// <summary>
        /// Time.realtimeSinceStartup at which the running cooldown ends.
        /// </summary>
        private float finishTime;

        public event Action<float> TimeChange;
        public event Action TimerFinished;

        public VideoButtonController()
        {
            timer.Elapsed += OnElapsed;
            timer.Finished += OnFinished;
        }

        Type IService.ServiceType
        {
            get { return GetType(); }
        }

        public float RestoreTime
        {
            get { return RESTORE_TIME; }
        }

        public void StartTimer(float seconds)
        {
            finishTime = Time.realtimeSinceStartup + seconds;
            Run(seconds);
        }

        /// <summary>
        /// Resumes the countdown for a newly loaded view when a cooldown is still running; does
        /// nothing otherwise.
        /// </summary>
        public void CheckTimer()
        {
            float timeLeft = finishTime - Time.realtimeSinceStartup;
            if (timeLeft > 0)
            {
                Run(timeLeft);
            }
        }

        /// <summary>
        /// The view is displayed before the timer starts, so it is subscribed when the first
        /// Elapsed arrives.
        /// </summary>
        private void Run(float seconds)
        {
            timer.Stop();
            Singletone<Displayer>.Instance.Display(this);
            timer.Start(seconds);
        }

        private void OnElapsed(float timeLeft)
        {
            EventSender.SendEvent(TimeChange, timeLeft);
        }

        private void OnFinished()
        {
            EventSender.SendEvent(TimerFinished);
        }
    }
}
