/*
 * A button whose image fades with a DOTween alpha tween, and whose clicks are exposed through the
 * OnClick delegate. It starts fully transparent and non-interactive. FadeIn and FadeOut switch
 * interactivity and raycasting at once, while the fade runs over the configured duration.
 */
using System;
using DG.Tweening;
using Helper;
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI.MainMenuSystem {
    public class UIButton : MonoBehaviour {
        [SerializeField] private Button button;
        [SerializeField] private Image image;
        [SerializeField] private float fadeInDuartion = 1f;
        [SerializeField] private float fadeOutDuartion = 1f;


        public Action OnClick { get; set; }

        private void Start () {
            if (button) {
                // The lambda reads OnClick at click time, so handlers attached after Start still
                // fire.
                button.onClick.AddListener(() => { OnClick?.Invoke(); });
                button.interactable = false;
            }

            if (image) {
                image.color = image.color.SetAlpha(0);
                image.raycastTarget = false;
            }
        }

        public void FadeIn () {
            if (image) {
                // Interactivity switches immediately, so a button fading in can be clicked before
                // it is fully visible.
                image.DOFade(1, fadeInDuartion);
                image.raycastTarget = true;
            }

            if (button) {
                button.interactable = true;
            }
        }

        public void FadeOut () {
            if (image) {
                image.DOFade(0, fadeOutDuartion);
                image.raycastTarget = false;
            }

            if (button) {
                button.interactable = false;
            }
        }
    }
}
