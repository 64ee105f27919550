/*
 * Plays the logo and then loads scene 2. Off Android the logo object stays hidden for the first
 * 0.5 s and the scene load is delayed by the same amount, so the total wait is 4.0 s there and 3.5
 * s on Android.
 */
using Helper;
using UnityEngine;

namespace Railways.Preloader
{
    public class LogoScreen : MonoBehaviour
    {
        private const float INITIAL_WAIT_DURATION = 0.5f;
        private const float LOGO_ANIM_LENGTH = 3.5f;

        [SerializeField] Animator logoAnimation = default;

        void Start()
        {
            var waitDuration = LOGO_ANIM_LENGTH;
            if (Application.platform != RuntimePlatform.Android)
            {
                waitDuration += INITIAL_WAIT_DURATION;
                logoAnimation.gameObject.SetActive(false);
                CoroutinedFunctions.WaitFor(INITIAL_WAIT_DURATION, () =>
                {
                    logoAnimation.gameObject.SetActive(true);
                });
            }
            CoroutinedFunctions.WaitFor(waitDuration, LoadMainMenu);
        }

        void LoadMainMenu()
        {
            SceneLoader.LoadScene(2);
        }
    }
}
