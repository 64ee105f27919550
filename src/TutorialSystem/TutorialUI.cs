/*
 * Shows tutorial texts one at a time. Each ShowNext hides the current text, advances the index and
 * fades the next text in from transparent. FadeOutText fades the current text without advancing.
 * The skip button forwards its clicks to OnSkipButtonDown.
 */
using System;
using DG.Tweening;
using Helper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Railways.TutorialSystem
{
    public class TutorialUI : MonoBehaviour
    {
        public Action OnSkipButtonDown { get; set; }

        // One text per tutorial state, in state order.
        [SerializeField] TextMeshProUGUI[] texts = default;
        [SerializeField] Button skipButton = default;
        [SerializeField] float fadeDuration = 0.5f;

        /// <summary>
        /// Holds -1 before the first ShowNext; past the last text, ShowNext shows nothing while the
        /// index keeps growing.
        /// </summary>
        int current = -1;

        void Awake()
        {
            foreach (var text in texts)
                text.gameObject.SetActive(false);
            skipButton.onClick.AddListener(() => OnSkipButtonDown?.Invoke());
        }

        public void ShowNext()
        {
            if (current >= 0 && current < texts.Length)
                texts[current].gameObject.SetActive(false);
            current++;
            if (current >= texts.Length)
                return;
            var text = texts[current];
            text.gameObject.SetActive(true);
            text.color = text.color.SetAlpha(0);
            text.DOFade(1, fadeDuration);
        }

        public void FadeOutText()
        {
            if (current >= 0 && current < texts.Length)
                texts[current].DOFade(0, fadeDuration);
        }
    }
}
