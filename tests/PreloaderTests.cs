/*
 * Tests the preloader scenes on a simulated engine. The constructor registers builders for scenes
 * 0, 1 and 2 that create the managers, NBO verification objects and privacy policy buttons in
 * code, then set each manager's private fields by name. Each builder stores what it creates in
 * this class's fields, so assertions always read the objects from the most recent load. Each test
 * loads a scene, advances time with Run or Step, and checks the active build index, the license
 * result, UI state and SDK flags, ending with an empty engine error list.
 */
using Facebook.Unity;
using Railways.Preloader;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Railways.Tests
{
    // Scenes 0 (Play Pass check) and 1 (NBO + privacy policy, or logo) as the preloader scripts expect them.
    public class PreloaderTests : GameTest
    {
        /// <summary>
        /// BuildNbo fills these each time scene 0 or 1 is built, so after a reload they refer to
        /// the new instances.
        /// </summary>
        NBOVerification nbo;
        PlayPassLicenseCheck check;
        GameObject errorWindow;
        Button retry, exit;
        PrivacyPolicy policy;
        Button accept, reject, terms, privacy;
        TextMeshProUGUI debugText;
        /// <summary>
        /// Scene 0's builder increments this; the retry test expects 2 after one reload.
        /// </summary>
        int scene0Builds;

        public PreloaderTests()
        {
            // Scene 0 puts the NBO objects and a debug text under an NBOManager and hands both to
            // it through its fields named nbo and debugDisplayText.
            Engine.RegisterScene(0, "PlayPass", () =>
            {
                scene0Builds++;
                var manager = New<NBOManager>("NBOManager", null);
                BuildNbo(manager.transform);
                debugText = New<TextMeshProUGUI>("DebugText", manager.transform);
                Engine.SetField(manager, "nbo", nbo);
                Engine.SetField(manager, "debugDisplayText", debugText);
            });
            Engine.RegisterScene(1, "Level0", () =>
            {
                var manager = New<Level0Manager>("Level0Manager", null);
                BuildNbo(manager.transform);
                // The two link fields are set by name; the link test expects these same strings in
                // Engine.OpenedUrls, in the order the buttons are clicked.
                policy = New<PrivacyPolicy>("PrivacyPolicy", manager.transform);
                Engine.SetField(policy, "TermsAndServiceLink", "https://example.com/terms");
                Engine.SetField(policy, "PrivacyPolicyLink", "https://example.com/privacy");
                accept = Click("Accept", policy.transform, policy.OnClick_Accept);
                reject = Click("Reject", policy.transform, policy.OnClick_Reject);
                terms = Click("Terms", policy.transform, policy.OnClick_TermsAndService);
                privacy = Click("Privacy", policy.transform, policy.OnClick_PrivacyPolicy);
                Engine.SetField(manager, "nbo", nbo);
                Engine.SetField(manager, "policy", policy);
            });
            // Scene 2 stands for the main menu and needs no objects; the tests only check that it
            // becomes active.
            Engine.RegisterScene(2, "MainMenu", () => { });
        }

        /// <summary>
        /// A null parent leaves the object at the scene root; passing false to SetParent keeps the
        /// local transform as it is instead of preserving the world position.
        /// </summary>
        static T New<T>(string name, Transform parent) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Tests fire these buttons either through onClick.Invoke or through OnPointerClick.
        /// </summary>
        static Button Click(string name, Transform parent, UnityEngine.Events.UnityAction action)
        {
            var button = New<Button>(name, parent);
            button.onClick.AddListener(action);
            return button;
        }

        /// <summary>
        /// Scenes 0 and 1 share this builder. It adds the license check to the verification's own
        /// GameObject, creates an error window holding a text, routes Retry and Exit to
        /// NBOButtonsActions, and wires check, window and text into the verification by field name.
        /// </summary>
        void BuildNbo(Transform parent)
        {
            nbo = New<NBOVerification>("NBO", parent);
            check = nbo.gameObject.AddComponent<PlayPassLicenseCheck>();
            errorWindow = new GameObject("ErrorWindow");
            errorWindow.transform.SetParent(nbo.transform, false);
            var errorText = New<TextMeshProUGUI>("ErrorText", errorWindow.transform);
            var actions = nbo.gameObject.AddComponent<NBOButtonsActions>();
            retry = Click("Retry", nbo.transform, actions.OnClick_Retry);
            exit = Click("Exit", nbo.transform, actions.OnClick_Exit);
            Engine.SetField(nbo, "licenceCheck", check);
            Engine.SetField(nbo, "errorWindow", errorWindow);
            Engine.SetField(nbo, "errorText", errorText);
        }

        [Fact]
        public void LicenceRefused_StaysOnCheckScene_RetryReloads_ExitQuits()
        {
            // Ten simulated seconds let the check answer: NotLicensed, with scene 0 still active,
            // no error window and an empty debug text.
            Engine.LoadSceneNow(0);
            Engine.Run(10f);

            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.True(check.RecievedResponse);
            Assert.Equal(PlayPassLicenseCheck.Result.NotLicensed, check.Response);
            Assert.False(errorWindow.activeSelf);
            Assert.Equal("", debugText.text);

            // Retry must rebuild scene 0: the build counter going from 1 to 2 shows a reload, and
            // check now refers to the new instance.
            retry.OnPointerClick();
            Engine.Run(5f);
            Assert.Equal(2, scene0Builds);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(PlayPassLicenseCheck.Result.NotLicensed, check.Response);

            // Quit is asserted straight after the click with no stepping, so it has to happen
            // inside the click handler.
            exit.OnPointerClick();
            Assert.True(Engine.Quitted);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Level0_HoldsOnNboView_LinksOpen()
        {
            // In scene 1 a refused license keeps the NBO view active and the privacy policy
            // inactive.
            Engine.LoadSceneNow(1);
            Engine.Run(10f);

            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.True(check.RecievedResponse);
            Assert.Equal(PlayPassLicenseCheck.Result.NotLicensed, check.Response);
            Assert.True(nbo.gameObject.activeSelf);
            Assert.False(policy.gameObject.activeSelf);

            // The link buttons are invoked while the policy object is inactive; they must still
            // open both links in order and leave scene 1 active.
            terms.onClick.Invoke();
            privacy.onClick.Invoke();
            Assert.Equal(new[] { "https://example.com/terms", "https://example.com/privacy" }, Engine.OpenedUrls);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.Empty(Engine.Errors);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PrivacyChoice_ReachesSdks_LoadsMenu(bool accepted)
        {
            // After one second the accept or reject button is invoked, and a single Step must be
            // enough to reach scene 2.
            Engine.LoadSceneNow(1);
            Engine.Run(1f);

            (accepted ? accept : reject).onClick.Invoke();
            Engine.Step();

            Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
            // Either choice connects BaseTenjin exactly once and initializes FB. Accepting opts in
            // and enables advertiser ID collection; rejecting opts out and leaves it disabled.
            Assert.Equal(1, BaseTenjin.Connections);
            Assert.Equal(accepted, BaseTenjin.OptedIn);
            Assert.Equal(!accepted, BaseTenjin.OptedOut);
            Assert.True(FB.IsInitialized);
            Assert.Equal(accepted, FB.AdvertiserIDCollectionEnabled);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LogoScreen_LoadsMenuAfterAnimation()
        {
            // Registering build index 1 again replaces the Level0 builder with a logo screen whose
            // animation field gets an Animator.
            Engine.RegisterScene(1, "Logo", () =>
            {
                var logo = New<LogoScreen>("Logo", null);
                Engine.SetField(logo, "logoAnimation", New<Animator>("Animation", logo.transform));
            });
            Engine.LoadSceneNow(1);

            // The two checks bracket the scene change: scene 1 is still active at 3.4 s and scene
            // 2 is active by 3.6 s.
            Engine.Run(3.4f);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Engine.Run(0.2f);
            Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
            Assert.Empty(Engine.Errors);
        }
    }
}
