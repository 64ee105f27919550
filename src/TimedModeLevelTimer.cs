/*
 * Counts elapsed time for a timed level while the level is active, or always when there is no
 * LevelManager. It raises one-time events at half time and at five seconds left. When time runs
 * out, it disables itself and reports TimeUp to the LevelManager.
 */
using System;
using Helper;
using UnityEngine;

namespace Railways
{
    public class TimedModeLevelTimer : Singleton<TimedModeLevelTimer>
    {
        [SerializeField] float timeAlloted = 90f;

        bool halfTimeRaised, fiveSecondsRaised;

        public float CurrentTime { get; private set; }
        public float TimeRemaning => timeAlloted - CurrentTime;
        public float TimeAlloted => timeAlloted;

        public Action OnHalfTimeRemaining { get; set; }
        public Action On5SecondRemaining { get; set; }

        void Update()
        {
            LevelManager level = LevelManager.Instance;
            if (level && !level.LevelActive)
                return;

            // Clamped so TimeRemaning never falls below 0; with 90 s allotted, the half-time event
            // fires at 45 s elapsed.
            CurrentTime = Mathf.Min(timeAlloted, CurrentTime + Time.deltaTime);

            // Each flag makes its event fire at most once per component.
            if (!halfTimeRaised && TimeRemaning <= timeAlloted / 2)
            {
                halfTimeRaised = true;
                OnHalfTimeRemaining?.Invoke();
            }

            if (!fiveSecondsRaised && TimeRemaning <= 5)
            {
                fiveSecondsRaised = true;
                On5SecondRemaining?.Invoke();
            }

            if (TimeRemaning <= 0)
            {
                enabled = false;
                if (level)
                    level.TimeUp();
            }
        }

        public void TurnOff()
        {
            enabled = false;
        }
    }
}
