using UnityEngine;

namespace Railways.Effects
{
    // Dimmed panel behind the pause menu; fades on unscaled time because the game is paused meanwhile.
    public class BackgroundPanel : MonoBehaviour
    {
        [SerializeField] private CanvasGroup panel;
        [SerializeField] private float fadeDuration = 0.3f;

        private float targetAlpha;

        private void Awake()
        {
            panel.alpha = targetAlpha;
        }

        public void FadeIn()
        {
            targetAlpha = 1;
        }

        public void FadeOut()
        {
            targetAlpha = 0;
        }

        private void Update()
        {
            panel.alpha = Mathf.MoveTowards(panel.alpha, targetAlpha, Time.unscaledDeltaTime / fadeDuration);
        }
    }
}
