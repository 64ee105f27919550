/*
 * Language picker overlay driven by a CanvasGroup. It starts invisible and non-interactive. Show
 * makes it visible at once but interactive only after one second, while Hide reverses this
 * immediately. While interactive it stops camera movement. Each child of the buttons parent that
 * holds a LanguageButton is wired so a click sets that language and then refreshes every button's
 * sprite. Showing fades in the exit button and fades out the home button; hiding does the
 * opposite.
 */
using System;
using Helper;
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI.MainMenuSystem {
    public class LanguageSelectionScreen : MonoBehaviour {
        [Serializable]
        struct LanguageSprites {
            [HideInInspector] public string name;
            public Sprite Deselected;
            public Sprite Selected;
        }

        [SerializeField] private GameObject languageBox;
        [SerializeField] private UIButton exitButton;
        [SerializeField] private UIButton homeButton;

        [Header("Buttons Settings")]
        [SerializeField] private LanguageButton languageButtonPrefab;
        [SerializeField] private Transform buttonsParent;
        [SerializeField] private LanguageSprites[] sprites;

        private LanguageButton[] languageButtons;

        private CanvasGroup group;

        private void Start () {
            group = GetComponent<CanvasGroup>();
            if (group) {
                group.alpha = 0;
                group.interactable = false;
                group.blocksRaycasts = false;
            }

            if (languageBox) {
                languageBox.SetActive(false);
            }

            if (exitButton) {
                // The exit button hides the screen only while the screen is interactive, so clicks
                // during the show delay are ignored.
                exitButton.OnClick += () => { IfActivePerformAction(Hide); };
            }
            
            AllEventToLanguageButtons();
        }

        private void IfActivePerformAction (Action action) {
            if (group.interactable) {
                action.Invoke();
            }
        }

        private void AllEventToLanguageButtons () {
            // The array is sized to all children, so children without a LanguageButton leave null
            // entries that the loops skip.
            languageButtons = new LanguageButton[buttonsParent.childCount];
            
            for (var i = 0; i < buttonsParent.childCount; i++) {
                languageButtons[i] = buttonsParent.GetChild(i).GetComponent<LanguageButton>();
                if (languageButtons[i]) {
                    // Handlers run in the order added: the language changes first, then every
                    // sprite is compared against the new current language.
                    languageButtons[i].OnClicked += languageButtons[i].ChangeLanguage;
                    languageButtons[i].OnClicked += UpdateAllLanguageButton;
                }
            }
        }

        private void UpdateAllLanguageButton () {
            for (var i = 0; i < languageButtons.Length; i++) {
                if (languageButtons[i]) {
                    languageButtons[i].UpdateSprite();
                }
            }
        }

        #region Animation

        public void Show () {
            if (group) {
                // Raycasts are blocked at once so the view behind can't be tapped during the
                // one-second delay.
                group.blocksRaycasts = true;
                group.alpha = 1;
                // The alpha check means a Hide within that second, which sets alpha to 0, prevents
                // the screen from turning interactive afterwards.
                1f.WaitFor(() => { if (group.alpha > 0) ToggleInteractable(true); });
            }

            if (languageBox) {
                languageBox.SetActive(true);
            }


            ShowExitButton();
        }

        public void Hide () {
            if (group) {
                ToggleInteractable(false);
                group.alpha = 0;
            }

            if (languageBox) {
                languageBox.SetActive(false);
            }


            HideExitButton();
        }

        private void ToggleInteractable (bool value) {
            group.interactable = value;
            group.blocksRaycasts = value;
            if (CameraMovement.Instance) {
                // Camera movement is the inverse of interactivity: it stops while the picker takes
                // input and resumes when it doesn't.
                CameraMovement.Instance.Active = !value;
            }
        }

        private void ShowExitButton () {
            if (exitButton) {
                exitButton.FadeIn();
            }

            if (homeButton) {
                homeButton.FadeOut();
            }
        }

        private void HideExitButton () {
            if (exitButton) {
                exitButton.FadeOut();
            }

            if (homeButton) {
                homeButton.FadeIn();
            }
        }

        #endregion
    }
}
