/*
 * Android-only button that signs the player in or out through CloudOnce, showing a matching sprite
 * and localization key. It polls the sign-in state every physics step and refreshes only when the
 * state differs from the cached value. Because of this polling, sign-in changes made elsewhere
 * also update the button.
 */
using CloudOnce;
using UnityEngine;
using UnityEngine.UI;
using Helper;

namespace Railways.UI.MainMenuSystem {
    public class SignInOutButton : MonoBehaviour {
        [SerializeField] private Image image;
        [SerializeField] private Sprite signedInSprite;
        [SerializeField] private Sprite signedOutSprite;

        [SerializeField] private LocalizedTextMeshPro text;
        [SerializeField] private string signedInID;
        [SerializeField] private string signedOutID;
        private bool signIn_cache;

        private bool SignedIn => Cloud.IsSignedIn;

        private void Start () {
            // On any other platform the object is deactivated, so FixedUpdate never runs there.
            if (Application.platform != RuntimePlatform.Android) {
                gameObject.SetActive(false);
                return;
            }

            signIn_cache = SignedIn;
            UpdateButton();
        }

        private void FixedUpdate () {
            if (signIn_cache != SignedIn) {
                UpdateButton();
                signIn_cache = SignedIn;
            }
        }

        private void UpdateButton () {
            if (image) {
                image.sprite = SignedIn ? signedInSprite : signedOutSprite;
            }

            if (text) {
                text.LocalizationKey = SignedIn ? signedInID : signedOutID;
            }
        }

        public void OnClick () {
            if (SignedIn) {
                Cloud.SignOut();
            }
            else {
                // No callback is passed; the FixedUpdate polling picks up the new state whenever
                // it changes.
                Cloud.SignIn(true, null);
            }

            ToggleImageRaycast();
        }

        private void ToggleImageRaycast () {
            // Blocks taps on the image for half a second so rapid repeat taps can't issue a second
            // sign-in or sign-out call.
            image.raycastTarget = false;
            0.5f.WaitFor(() => { image.raycastTarget = true; });
        }
    }
}
