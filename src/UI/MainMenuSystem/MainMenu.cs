/*
 * Main menu screen built on BaseUIScreen. In Awake it sets time scale and target frame rate, and
 * it plays the title and button animations only on the first load of a session. It connects
 * camera, swipe and arrow events to movement between settings and level select. The play button
 * sends a first-time player straight to scene 3, and everyone else to level select.
 */
using Railways.UI.Popup;
using UnityEngine;

namespace Railways.UI.MainMenuSystem
{
    public class MainMenu : BaseUIScreen
    {
        [SerializeField] private Animator titleAnimator;
        [SerializeField] private Animator buttonsAnimator;

        [SerializeField] private ShowExitPopup exitPopup;
        
        /// <summary>
        /// Static, so it keeps its value across scene reloads. Only the first MainMenu Awake in a
        /// run plays the animations.
        /// </summary>
        private static bool PlayAnimations = true;

        protected override void Awake()
        {
            base.Awake();
            
            // Sets the time scale back to 1, so a scale left changed by another scene does not
            // carry into the menu.
            Time.timeScale = 1;
            Application.targetFrameRate = 60;
            
            ToggleAnimations();
        }

        private void ToggleAnimations()
        {
            // After the first time, the animators are disabled, so the menu shows without
            // animation.
            titleAnimator.enabled = PlayAnimations;
            buttonsAnimator.enabled = PlayAnimations;
            
            if (PlayAnimations)
            {
                PlayAnimations = false;
            }
        }

        protected override void AddCameraEvent()
        {
            // The screen becomes interactable on arriving at the main menu and stops being
            // interactable on leaving it.
            cameraMovement.OnMainMenu += MakeInteractable;
            cameraMovement.OnLeavingMainMenu += DisableInteractable;
        }

        protected override void AddGestureEvent()
        {
            // Swipe left and the right arrow both go to level select. Swipe right and the left
            // arrow both go to settings.
            gesture.OnSwipeLeft += () => IfActivePerformAction(MoveToLevelSelect);
            gesture.OnSwipeRight += () => IfActivePerformAction(OnClick_Settings);
        }

        protected override void AddArrowsEvent()
        {
            arrows.OnLeftArrowClicked += () => IfActivePerformAction(OnClick_Settings);
            arrows.OnRightArrowClicked += () => IfActivePerformAction(MoveToLevelSelect);

            // Arrow fading is wired only when a camera movement is assigned.
            if (cameraMovement)
            {
                cameraMovement.OnLeavingMainMenu += arrows.FadeOut;
                cameraMovement.OnMainMenu += arrows.FadeIn;
            }
        }
        
        private void MoveToLevelSelect()
        {
            cameraMovement.MoveToLevelSelectScreen();
        }

        public void OnClick_Play()
        {
            // The tutorial path needs both conditions: an unplayed tutorial and zero stars. Either
            // one alone sends the player to level select.
            if (!SaveSystem.TimedModeLevelSave.HasPlayedTutorial && SaveSystem.TimedModeLevelSave.TotalStars == 0)
            {
                LevelTransition.LoadScene(3);
            }
            else
            {
                MoveToLevelSelect();
            }

        }
        public void OnClick_Settings() => cameraMovement.MoveToSettingsScreen();

        public void OnClick_Exit()
        {
            // The exit popup opens only while the screen's canvas group is interactable.
            if(canvasGroup.interactable)
                exitPopup.Show();
        }
    }
}
