/*
 * Countdown timer stepped by the caller. Start sets the duration, each Update subtracts a frame's
 * deltaTime and clamps at zero, and IsFinished, LeftTime and LeftTimeNormalized read what remains.
 */
using UnityEngine;

namespace Helpers
{
    public class Timer
    {
        float time;
        float timeLeft;

        public Timer()
        {
        }

        public void Start(float time)
        {
            this.time = time;
            timeLeft = time;
        }

        public bool IsFinished()
        {
            return timeLeft <= 0;
        }

        public void Stop()
        {
            timeLeft = 0;
        }

        public void Update(float deltaTime)
        {
            timeLeft -= deltaTime;
            if (timeLeft < 0)
            {
                timeLeft = 0;
            }
        }

        public float LeftTime()
        {
            return timeLeft;
        }

        /// <summary>
        /// For example, with 1.5 s left of a 3 s start this returns 0.5.
        /// </summary>
        public float LeftTimeNormalized()
        {
            return timeLeft / time;
        }
    }
}
