/*
 * Restart button that appears when the level ends: Start hides its image and wires clicks to
 * QuickLevelTransition.ReloadCurrentScene, and LevelManager's OnLevelOver shows it. After
 * activeTime seconds it stops accepting clicks and fades out over fadeOutDuration.
 */
using DG.Tweening;
using Helper.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI
{
    public class QuickRestartButton : MonoBehaviour
    {
        [SerializeField] float activeTime = 2;
        [SerializeField] float fadeOutDuration = 0.5f;

        Image image;
        Button button;

        void Start()
        {
            image = GetComponent<Image>();
            button = GetComponent<Button>();

            image.enabled = false;

            button.onClick.AddListener(QuickLevelTransition.ReloadCurrentScene);

            // Without a LevelManager the button is never shown.
            if (LevelManager.Instance)
            {
                LevelManager manager = LevelManager.Instance;
                manager.OnLevelOver += (r) =>
                {
                    Show();
                };
            }
        }

        void Show()
        {
            image.enabled = true;
            button.interactable = true;
            gameObject.WaitFor(activeTime, FadeOut);
        }

        void FadeOut()
        {
            button.interactable = false;
            image.DOFade(0, fadeOutDuration);
        }
    }
}
