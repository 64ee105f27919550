/*
 * Shows TimedModeProgressManager progress as a fill bar that eases toward the manager's value each
 * frame, and flashes an overlay image white then fades it out whenever progress changes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI
{
    public class LevelProgressUI : MonoBehaviour
    {
        [Range(0, 1)]
        [SerializeField] float smoothness = 0.5f;
        [Header("Progress Bar Settings")]
        [SerializeField] Image progressBar = default;

        [Header("Flash Settings")]
        [SerializeField] Image flashImage = default;
        [SerializeField] float flashFadeDuration = 0.3f;

        TimedModeProgressManager progressManager;

        Tweener flashTweener;

        private void Start()
        {
            if (progressBar && TimedModeProgressManager.Instance)
            {
                progressBar.fillAmount = 0;

                progressManager = TimedModeProgressManager.Instance;
                progressManager.OnProgressChanged += Flash;
            }
            else
            {
                // Disabling stops Update, which would otherwise dereference the missing bar or
                // manager.
                enabled = false;
            }
        }


        void Update()
        {
            // The fill moves at most (1 - smoothness) per second: at 0.5 a full bar takes 2 s, and
            // at 1 the bar never moves.
            progressBar.fillAmount = Mathf.MoveTowards(progressBar.fillAmount, progressManager.Progess, (1 - smoothness) * Time.deltaTime);
        }

        void Flash(float progress)
        {
            if (!flashImage)
            {
                Debug.Log("No flash image assigned. Flash will not work.", gameObject);
                return;
            }

            // Killing a running fade before restarting keeps two tweens from fighting over the
            // alpha.
            if (flashTweener != null && flashTweener.active)
                flashTweener.Kill();

            flashImage.color = Color.white;
            flashTweener = flashImage.DOFade(0, flashFadeDuration);
        }
    }
}
