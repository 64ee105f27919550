/*
 * Settings panel in the main menu. Its AddCameraEvent override makes it interactive and fades in
 * the home button and arrows when the camera reaches the settings screen, and reverses that on
 * leaving. Music and effects volumes act as on/off toggles between exactly 1 and 0. The language
 * and credits buttons open their own screens. A left swipe, the right arrow and the home button
 * each move the camera back to the main screen, gated by IfActivePerformAction.
 */
using Helper;
using UnityEngine;

namespace Railways.UI.MainMenuSystem {
    public class SettingsScreen : BaseUIScreen {
        [Header("References")] [SerializeField]
        private ToggleButton MusicButton;

        [SerializeField] private ToggleButton EffectsButton;
        [SerializeField] private LanguageSelectionScreen LanguageScreen;
        [SerializeField] private CreditsScreen creditsScreen;
        [SerializeField] private UIButton homeButton;

        protected override void Awake () {
            base.Awake();

            if (MusicButton) {
                // The toggle reads as on only when the volume is exactly 1; a value such as 0.5
                // shows as off.
                MusicButton.CheckFunc = () => SoundManager.GlobalMusicVolume == 1 ? true : false;
                MusicButton.UpdateToggle();
            }

            if (EffectsButton) {
                EffectsButton.CheckFunc = () => SoundManager.GlobalSoundVolume == 1 ? true : false;
                EffectsButton.UpdateToggle();
            }

            if (homeButton) {
                // Called only when a home button is assigned, because AddButtonEvent uses it
                // without a check.
                AddButtonEvent();
            }
        }

        protected override void AddCameraEvent () {
            cameraMovement.OnSettingsScreen += MakeInteractable;
            cameraMovement.OnSettingsScreen += FadeInHomeButton;

            cameraMovement.OnLeavingSettingsScreen += DisableInteractable;
            cameraMovement.OnLeavingSettingsScreen += FadeOutHomeButton;
        }


        protected override void AddGestureEvent () {
            gesture.OnSwipeLeft += () => { IfActivePerformAction(OnClick_Home); };
        }

        protected override void AddArrowsEvent () {
            arrows.OnRightArrowClicked += () => { IfActivePerformAction(OnClick_Home); };

            if (cameraMovement) {
                // Wired only when a camera reference exists; without one the arrows are never
                // faded by camera events.
                cameraMovement.OnLeavingSettingsScreen += arrows.FadeOut;
                cameraMovement.OnSettingsScreen += arrows.FadeIn;
            }
        }

        private void AddButtonEvent () {
            homeButton.OnClick += () => { IfActivePerformAction(OnClick_Home); };
        }


        private void FadeInHomeButton () {
            if (homeButton) {
                homeButton.FadeIn();
            }
        }

        private void FadeOutHomeButton () {
            if (homeButton) {
                homeButton.FadeOut();
            }
        }

        public void OnClick_Home () {
            cameraMovement.MoveToMainScreen();
        }

        public void OnClick_Music () {
            // Any volume other than exactly 1 becomes 1, so 0.5 flips to full rather than off.
            SoundManager.GlobalMusicVolume = SoundManager.GlobalMusicVolume == 1 ? 0 : 1;
            MusicButton.UpdateToggle();
        }

        public void OnClick_Effects () {
            SoundManager.GlobalSoundVolume = SoundManager.GlobalSoundVolume == 1 ? 0 : 1;
            EffectsButton.UpdateToggle();
        }

        public void OnClick_Language () {
            if (LanguageScreen) {
                LanguageScreen.Show();
            }
        }

        public void OnClick_Credits () {
            if (creditsScreen) {
                creditsScreen.Show();
            }
        }
    }
}
