/*
 * Gates entry to scene 1 on license verification. In a debug build it shows a notice and loads
 * scene 1 at once without checking; otherwise it loads scene 1 only when NBOVerification raises
 * OnCompleted.
 */
using TMPro;
using UnityEngine;

namespace Railways.Preloader
{
    public class NBOManager : MonoBehaviour
    {
        [SerializeField] NBOVerification nbo = default;

        [Header("Debug Settings")]
        [SerializeField] TextMeshProUGUI debugDisplayText = default;

        void Start()
        {
            var debug = Debug.isDebugBuild;
            // An empty string leaves the label blank in non-debug builds.
            debugDisplayText.text = debug ? "Play Pass Debug Enabled" : "";
            if (!debug)
            {
                nbo.OnCompleted += NBOCompleted;
                StartVerification();
            }
            else
            {
                NBOCompleted();
            }
        }

        void StartVerification()
        {
            nbo.StartVerificationProcess();
        }

        void NBOCompleted()
        {
            SceneLoader.LoadScene(1);
        }
    }
}
