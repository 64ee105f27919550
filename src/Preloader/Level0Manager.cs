/*
 * Runs the preloader sequence: shows the verification panel and starts license verification, swaps
 * it for the privacy policy panel once verification completes, and loads scene 2 when the policy
 * is accepted or rejected.
 */
using UnityEngine;

namespace Railways.Preloader
{
    public class Level0Manager : MonoBehaviour
    {
        [SerializeField] NBOVerification nbo = default;
        [SerializeField] PrivacyPolicy policy = default;

        void Start()
        {
            nbo.gameObject.SetActive(true);
            policy.gameObject.SetActive(false);
            // Subscribed before starting because StartVerificationProcess can raise OnCompleted
            // immediately when a response is already held.
            nbo.OnCompleted += NBOCompleted;
            nbo.StartVerificationProcess();
            policy.OnClosed += PolicyCompleted;
        }

        void NBOCompleted()
        {
            nbo.gameObject.SetActive(false);
            policy.gameObject.SetActive(true);
        }

        void PolicyCompleted()
        {
            SceneLoader.LoadScene(2);
        }
    }
}
