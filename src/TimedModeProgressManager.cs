/*
 * Counts boarded passengers toward a target during an active level and reports progress and stars.
 * StarCount uses integer division: with a target of 30, 10 passengers give 1 star, 29 give 2, and
 * 30 or more give 3.
 */
using System;
using Helper;
using UnityEngine;

namespace Railways
{
    public class TimedModeProgressManager : Singleton<TimedModeProgressManager>
    {
        [SerializeField] int passengerTarget = 30;

        public int Score { get; private set; }
        public float Progess => Mathf.Clamp01((float)Score / passengerTarget);
        public int StarCount => Mathf.Min(3, Score * 3 / passengerTarget);
        public Action<float> OnProgressChanged { get; set; }

        public static void PassengerBoarded()
        {
            if (Instance)
                Instance.AddPassenger();
        }

        void AddPassenger()
        {
            if (LevelManager.Instance && !LevelManager.Instance.LevelActive)
                return;

            Score++;
            OnProgressChanged?.Invoke(Progess);
        }

        public void TurnOff()
        {
            Destroy(this);
        }
    }
}
