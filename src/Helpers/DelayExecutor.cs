using UnityEngine;
using System.Collections.Generic;
using System;

namespace Helpers
{
    public class DelayExecutor
    {
        /// <summary>
        /// Keyed by delegate equality; each value is time accumulated since that action last ran.
        /// Entries are never removed.
        /// </summary>
        private static Dictionary<Action, float> actions = new Dictionary<Action, float>();
        /// <summary>
        /// Executes delegate with delay.
        /// </summary>
        /// <param name="action">Delegate to Execute.</param>
        /// <param name="delay">The amount in seconds delay.</param>
        /// <param name="deltaTime">Time.deltatime must be called from main thread</param>
        public static void Execute(Action action, float delay, float deltaTime)
        {
            if (actions.ContainsKey(action))
            {
                if (actions[action] >= delay)
                {
                    actions[action] = 0;
                    action();
                }
                else
                {
                    actions[action] += deltaTime;
                }
            }
            else
            {
                // The first call for an action runs it at once. Later calls run it again once the
                // accumulated time reaches delay.
                actions.Add(action, 0);
                action();
            }
        }
    }
}
