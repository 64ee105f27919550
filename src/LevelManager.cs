/*
 * Ends the level once, with the first result to arrive: a death of any spawned vehicle means
 * Crashed, full timed-mode progress means Win, TimeUp gives Win or TimeOut, and LeavingLevel gives
 * Quit. Instance and static listeners both get that result.
 */
using System;
using Helper;

namespace Railways
{
    public class LevelManager : Singleton<LevelManager>
    {
        /// <summary>
        /// Static, so these listeners outlive this scene's manager.
        /// </summary>
        public static Action<LevelResult> OnLevelOverPersistent { get; set; }

        public Action<LevelResult> OnLevelOver { get; set; }
        public bool LevelActive { get; private set; } = true;

        void Start()
        {
            foreach (TrainSpawner spawner in FindObjectsOfType<TrainSpawner>())
                spawner.OnSpawn += v => v.OnVehicleDead += () => EndLevel(LevelResult.Crashed);

            if (TimedModeProgressManager.Instance)
                TimedModeProgressManager.Instance.OnProgressChanged += OnProgressChanged;
        }

        void OnProgressChanged(float progress)
        {
            if (progress >= 1)
                EndLevel(LevelResult.Win);
        }

        public void TimeUp()
        {
            TimedModeProgressManager progress = TimedModeProgressManager.Instance;
            // A win when at least one star was earned; with no timed-mode manager it is a TimeOut.
            EndLevel(progress && progress.StarCount > 0 ? LevelResult.Win : LevelResult.TimeOut);
        }

        public void LeavingLevel()
        {
            EndLevel(LevelResult.Quit);
        }

        void EndLevel(LevelResult result)
        {
            // Later results, such as a crash after a win, are dropped here.
            if (!LevelActive)
                return;

            LevelActive = false;
            OnLevelOver?.Invoke(result);
            OnLevelOverPersistent?.Invoke(result);
        }
    }
}
