/*
 * Pause menu singleton driven by GamePauseManager's pause and unpause events. Showing makes its
 * CanvasGroup visible and interactive and fades the optional blur in; hiding stops input at once
 * but keeps the panel visible for 0.7 s while the blur fades out. Each button handler performs its
 * action and raises OnButtonPressed with the pressing object.
 */
using Helper;
using Railways.Effects;
using System;
using UnityEngine;

namespace Railways.UI
{
    public class PauseMenu : Singleton<PauseMenu>
    {
        [SerializeField]
        CanvasGroup UIParent = default;

        [SerializeField] BackgroundPanel blur = default;

        public Action OnMenuShow { get; set; }
        public Action OnMenuHide { get; set; }
        public Action<GameObject> OnButtonPressed { get; set; }

        void Start()
        {
            GamePauseManager.OnGamePaused += ShowUI;
            GamePauseManager.OnGameUnpaused += HideUI;
            // Starts hidden and not blocking input until the first pause.
            ToggleUIParent(false);

            ShowError.ShowNullReferenceError(blur, "Blur is not assigned. Blur will not work for P0ause menu.");
        }

        void ToggleUIParent(bool value)
        {
            UIParent.alpha = value ? 1 : 0;
            UIParent.blocksRaycasts = UIParent.interactable = value;
        }

        public void ShowUI()
        {
            ToggleUIParent(true);
            if (blur)
                blur.FadeIn();
            OnMenuShow?.Invoke();
        }

        void HideUI()
        {
            if (blur)
                blur.FadeOut();
            OnMenuHide?.Invoke();
            // Input is cut immediately so the menu cannot be clicked during the delayed alpha
            // change.
            UIParent.blocksRaycasts = UIParent.interactable = false;
            CoroutinedFunctions.WaitFor(0.7f, () => UIParent.alpha = 0);
        }

        public void Resume(GameObject sender)
        {
            // Raised before unpausing, so listeners run while the game is still paused.
            OnButtonPressed?.Invoke(sender);
            GamePauseManager.GamePaused = false;
        }

        public void Restart(GameObject sender)
        {
            LevelTransition.LoadCurrentLevel();
            OnButtonPressed?.Invoke(sender);
        }

        public void Home(GameObject sender)
        {
            // LeavingLevel runs after the transition request and before the button notification.
            LevelTransition.LoadLevelSelect();
            LevelManager.Instance.LeavingLevel();
            OnButtonPressed?.Invoke(sender);
        }

        public void ToggleMusic(GameObject sender)
        {
            SoundManager.ToggleMusicVolume();
            OnButtonPressed?.Invoke(sender);
        }

        public void ToggleSound(GameObject sender)
        {
            SoundManager.ToggleSoundVolume();
            OnButtonPressed?.Invoke(sender);
        }
    }
}
