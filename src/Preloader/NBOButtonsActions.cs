/*
 * Button handlers for the verification error screen: Retry restarts the current level through
 * SceneLoader and Exit quits the application.
 */
using UnityEngine;

namespace Railways.Preloader
{
    public class NBOButtonsActions : MonoBehaviour
    {
        public void OnClick_Retry()
        {
            SceneLoader.RestartLevel();
        }

        public void OnClick_Exit()
        {
            Application.Quit();
        }
    }
}
