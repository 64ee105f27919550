/*
 * A language option button. Its click is forwarded to whatever handlers are attached to OnClicked.
 * It can set the localization language to its own value, and it shows a selected or deselected
 * sprite depending on whether that value is the current language.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.DeInspektor.Attributes;

namespace Railways.UI.MainMenuSystem {
    public class LanguageButton : MonoBehaviour {
        public LocalizationManager.Languages language;
        public Action OnClicked { get; set; }
        [DeImagePreview] public Sprite SelectedSprite;
        [DeImagePreview] public Sprite DeselectedSprite;

        private Image image;

        public void OnClick () {
            // Does nothing when no handler is attached.
            OnClicked?.Invoke();
        }

        private void Awake () {
            image = GetComponent<Image>();
            // The Image is fetched in Awake so the first sprite already matches the current
            // language; without an Image the sprite methods do nothing.
            UpdateSprite();
        }

        public void ChangeLanguage () {
            LocalizationManager.SetLanguage(language);
        }

        public void UpdateSprite () {
            if (language == LocalizationManager.CurrentLanguage) {
                Selected();
            }
            else {
                Deselected();
            }
        }

        private void Selected () {
            if (image) {
                image.sprite = SelectedSprite;
            }
        }

        public void Deselected () {
            if (image) {
                image.sprite = DeselectedSprite;
            }
        }
    }
}
