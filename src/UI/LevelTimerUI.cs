/*
 * Drains an Image fill each frame as the fraction of level time left, so 15 s remaining of 60
 * gives 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI
{
    class LevelTimerUI : MonoBehaviour
    {
        Image timer;
        TimedModeLevelTimer levelTimer;

        void Start()
        {
            timer = GetComponent<Image>();
            levelTimer = TimedModeLevelTimer.Instance;
            ShowError.ShowInstanceNotFoundError(levelTimer, this);
        }

        void Update()
        {
            timer.fillAmount = levelTimer.TimeRemaning / levelTimer.TimeAlloted;
        }
    }
}
