/*
 * Drives the main menu scene end to end through the MainMenuScene handle s, which exposes the
 * scene's objects and is rebuilt whenever the process is restarted. Each test writes saves, loads
 * the scene directly or through LoadPastIntro, acts with Click, Tap, Swipe or list drag events and
 * advances time with Engine.Step and Engine.Run. It then checks the camera anchor, which
 * CanvasGroup is interactable, stored values and the active build index. Restart covers settings
 * that must outlive a relaunch, and most tests end by requiring Engine.Errors to be empty.
 */
using System.Threading;
using CloudOnce;
using CloudOnce.Internal.Providers;
using LevelUnlocker;
using Railways.SaveSystem;
using Railways.VehicleClasses;
using Railways.VehicleClasses.TrainSystem;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Railways.Tests.MainMenuScene;

namespace Railways.Tests
{
    // Scene 2: intro, navigation, level select, settings and popups, driven by taps, swipes and clicks.
    public class MainMenuTests : GameTest
    {
        /// <summary>
        /// Restart replaces this handle, so anything read from it before a restart belongs to the
        /// earlier load.
        /// </summary>
        MainMenuScene s;

        public MainMenuTests() => s = new MainMenuScene();

        /// <summary>
        /// The tests expect 2 while on the menu, and 3 or 5 after Play or an endless level starts.
        /// </summary>
        static int Scene => SceneManager.GetActiveScene().buildIndex;

        /// <summary>
        /// Simulates a relaunch: engine and process state are cleared and a fresh handle loads past
        /// the intro, while values written through SaveManager are expected to survive, as the
        /// persistence tests assert.
        /// </summary>
        void Restart()
        {
            Engine.Reset();
            RestartProcess();
            s = new MainMenuScene();
            s.LoadPastIntro();
        }

        /// <summary>
        /// Checks that the camera sits on the screen's anchor and that only the group equal to
        /// shown is interactable, the other two of the three not.
        /// </summary>
        void At(Vector3 anchor, CanvasGroup shown)
        {
            Assert.Equal(anchor, s.Cam.transform.position);
            foreach (var g in new[] { s.MenuGroup, s.SettingsGroup, s.LevelsGroup })
                Assert.Equal(g == shown, g.interactable);
        }

        /// <summary>
        /// Sends ten drag events of dy each with a frame step between them, then ends the drag and
        /// runs two seconds so snapping can settle; Drag(300) sends 3000 units in all and the test
        /// then expects item 5 selected.
        /// </summary>
        void Drag(float dy)
        {
            s.List.OnBeginDrag();
            for (int i = 0; i < 10; i++)
            {
                s.List.OnDrag(new PointerEventData { delta = new Vector2(0, dy) });
                Engine.Step();
            }
            s.List.OnEndDrag();
            Engine.Run(2);
        }

        /// <summary>
        /// Reads the TextMeshPro text of a named child under the list item at that index.
        /// </summary>
        string Text(int item, string child) => s.Find<TextMeshProUGUI>(item, child).text;

        [Fact]
        public void FirstLoadPlaysTheIntroLaterLoadsSkipIt()
        {
            // On a first load the camera starts one unit above the intro track's start at z -10
            // with size 5, and the menu UI, screen UI and gestures stay off until the intro hands
            // over.
            Engine.LoadSceneNow(2);
            var start = s.IntroTrack.GetPathPoints().GetPointAtDistance(0);
            Assert.Equal(new Vector3(start.x, start.y + 1, -10), s.Cam.transform.position);
            Assert.Equal(5, s.Cam.orthographicSize);
            Engine.Step();
            var train = Object.FindObjectOfType<Train>();
            // The intro train runs with haptics off and no passenger capacity.
            Assert.False(train.GetComponent<VehicleHapticHandler>().enabled);
            Assert.Equal(0, train.GetComponent<VehiclePassengerCarrier>().MaxPassenger);
            Assert.False(s.MenuUI.activeSelf || s.ScreenUI.activeSelf || s.Gesture.enabled);
            Engine.Run(1.1f);
            Assert.True(s.MenuUI.activeSelf);
            Engine.Run(2);
            // Around three seconds in, the camera is back at the menu anchor with size 10 and the
            // menu music is playing.
            Assert.Equal(new Vector3(0, 0, -10), s.Cam.transform.position);
            Assert.Equal(10, s.Cam.orthographicSize);
            Assert.True(s.ScreenUI.activeSelf && s.Gesture.enabled && !s.Intro.IntroRunning);
            Assert.Equal(s.Music, SoundManager.GetCurrentBackgroundMusic());
            Engine.Run(3);
            // Unity's bool conversion is false for a destroyed object, so this asserts the intro
            // train was removed.
            Assert.False(train);

            // Loading the menu again is the second build, and this time the intro object is
            // inactive and no train spawns.
            LevelTransition.LoadScene(2);
            Engine.Run(1);
            Assert.Equal(2, s.Builds);
            Assert.False(s.Intro.gameObject.activeSelf);
            Assert.True(s.MenuUI.activeSelf && s.Gesture.enabled);
            Assert.Null(Object.FindObjectOfType<Train>());
            Assert.Empty(Engine.Errors);
        }

        [Theory]
        [InlineData(0.5f, 2)]
        [InlineData(2.5f, 1)]
        public void TapWithinSkipTimeReloadsWithoutIntro(float after, int builds)
        {
            // Tapping at 0.5 s reloads the scene without the intro, giving 2 builds; at 2.5 s the
            // tap is ignored, so there is one build and the intro object stays active.
            Engine.LoadSceneNow(2);
            Engine.Run(after);
            Tap();
            Assert.Equal(builds, s.Builds);
            Assert.Equal(builds == 1, s.Intro.gameObject.activeSelf);
            Assert.True(s.MenuUI.activeSelf);
        }

        [Fact]
        public void ArrowsSwipesAndHomeButtonsMoveBetweenScreens()
        {
            // The menu sits at (0,0,-10); Right goes to levels, and a second Right there changes
            // nothing.
            s.LoadPastIntro();
            At(Vector3.back * 10, s.MenuGroup);
            Click(s.Right);
            At(LevelsAt, s.LevelsGroup);
            Click(s.Right);
            At(LevelsAt, s.LevelsGroup);
            Click(s.LevelsHome);
            At(Vector3.back * 10, s.MenuGroup);
            Click(s.Left);
            At(SettingsAt, s.SettingsGroup);
            Click(s.SettingsHome);
            At(Vector3.back * 10, s.MenuGroup);
            // A -200 swipe moves one screen toward levels; two +200 swipes from levels pass the
            // menu and reach settings.
            Swipe(-200);
            At(LevelsAt, s.LevelsGroup);
            Swipe(200);
            Swipe(200);
            At(SettingsAt, s.SettingsGroup);
            Swipe(-200);
            At(Vector3.back * 10, s.MenuGroup);
            Assert.Empty(Engine.Errors);
        }

        [Theory]
        [InlineData(false, 0, 3)]
        [InlineData(true, 0, 2)]
        [InlineData(false, 1, 2)]
        public void PlayOpensTheTutorialFirstThenLevelSelect(bool playedTutorial, int stars, int scene)
        {
            // With neither the tutorial flag nor any stars on level1, Play opens scene 3; either
            // one being set keeps the menu loaded and opens the levels screen.
            TimedModeLevelSave.HasPlayedTutorial = playedTutorial;
            SaveManager.Save("level1", stars);
            s.LoadPastIntro();
            Click(s.Play);
            Assert.Equal(scene, Scene);
            if (scene == 2) At(LevelsAt, s.LevelsGroup);
        }

        [Fact]
        public void LevelListShowsSavesLocksAndPlaysLevels()
        {
            // Level1 with 3 stars and level2 with 2 give 5 stars in total, which is the figure the
            // lock text on item 4 shows.
            SaveManager.Save("level1", 3);
            SaveManager.Save("level2", 2);
            SaveManager.Save("Endless-level1", 40);
            s.LoadPastIntro();
            Click(s.Right);
            // Item 0 is the tutorial and items 1 to 30 are the levels, giving 31 children.
            Assert.Equal(31, s.Content.childCount);
            Assert.True(s.Item(0).IsTutorial);
            Assert.Equal("Level 30", s.Find<TextMeshProUGUI>(30, "Name").text);
            Assert.Equal(s.StarSprites[3], s.Find<Image>(1, "Stars").sprite);
            // Item 3 has no stars yet stays playable, while item 4 is locked with its star row
            // hidden.
            Assert.Equal(s.StarSprites[0], s.Find<Image>(3, "Stars").sprite);
            Assert.True(s.Find<Button>(3, "PlayTimed").interactable);
            Assert.Equal("5/6", Text(4, "StarLock"));
            Assert.False(s.Find<Button>(4, "PlayTimed").interactable);
            Assert.False(s.Content.GetChild(4).Find("Stars").gameObject.activeSelf);

            // In endless mode the best score of 40 shows on item 1, and item 4's score lock reads
            // 40 of 150.
            Click(s.EndlessMode);
            Assert.Equal("40", Text(1, "Best"));
            Assert.Equal("40/150", Text(4, "ScoreLock"));
            Assert.True(s.Content.GetChild(4).Find("ScoreLock").gameObject.activeSelf);

            // Playing endless on item 2 loads scene 5; returning through LoadLevelSelect lands on
            // the levels screen with item 2 still selected.
            s.Find<Button>(2, "PlayEndless").OnPointerClick();
            Engine.Step();
            Assert.Equal(5, Scene);
            LevelTransition.LoadLevelSelect();
            Engine.Run(1);
            Assert.Equal(2, Scene);
            At(LevelsAt, s.LevelsGroup);
            Assert.Equal(2, s.List.SelectedIndex);
            Assert.Empty(Engine.Errors);
        }

        [Theory]
        [InlineData(GameMode.Endless)]
        [InlineData(GameMode.Timed)]
        public void ScrollingSnapsAndTheTutorialItemForcesTimed(GameMode chosen)
        {
            s.LoadPastIntro();
            Click(s.Right);
            // Starts at -1 so the assertion proves the selection event fired.
            int raised = -1;
            s.List.OnSelectedIndexChanged += i => raised = i;
            Click(chosen == GameMode.Endless ? s.EndlessMode : s.TimedMode);
            // The pulse object is shown only while Timed is the chosen mode.
            Assert.Equal(chosen == GameMode.Timed, s.Pulse.activeSelf);
            Drag(300);
            Assert.Equal(5, raised);
            Assert.Equal(5, s.List.SelectedIndex);
            // After snapping, item 5 is centred on the list's centre to two decimal places.
            Assert.Equal(s.List.Center.position.y, s.Content.GetChild(5).position.y, 2);

            // A drag far past the top snaps to the tutorial item, which forces Timed and hides
            // both mode buttons; leaving it restores the chosen mode, and that choice survives a
            // restart.
            Drag(-2000);
            Assert.Equal(0, s.List.SelectedIndex);
            Assert.Equal(GameMode.Timed, GameModeManager.CurrentGameMode);
            Assert.False(s.EndlessMode.gameObject.activeSelf || s.TimedMode.gameObject.activeSelf);
            Drag(100);
            Assert.True(s.EndlessMode.gameObject.activeSelf);
            Assert.Equal(chosen, GameModeManager.CurrentGameMode);
            Restart();
            Assert.Equal(chosen, GameModeManager.CurrentGameMode);
            Assert.Equal(chosen == GameMode.Timed, s.Pulse.activeSelf);
        }

        [Theory]
        [InlineData(0, 0, 0, true)]
        [InlineData(3, 0, 2, false)]
        [InlineData(4, 0, 2, true)]
        [InlineData(0, 99, 2, false)]
        [InlineData(0, 100, 2, true)]
        public void LevelsUnlockByStarsOrEndlessScore(int stars, int score, int level, bool unlocked)
        {
            // Stars are split with at most 3 on level1 and the rest on level2, so stars 4 saves 3
            // and 1; 4 stars unlock level 2 but 3 do not, an endless score of 100 unlocks it and
            // 99 does not, and level 0 is open with nothing saved.
            SaveManager.Save("level1", System.Math.Min(stars, 3));
            SaveManager.Save("level2", System.Math.Max(0, stars - 3));
            SaveManager.Save("Endless-level1", score);
            // Both save classes are initialized after the saves are written, before the checker is
            // asked.
            TimedModeLevelSave.Initialize();
            EndlessModeLevelSave.Initialize();
            Assert.Equal(unlocked, LevelUnlockedChecker.LevelUnlocked(level));
        }

        [Fact]
        public void SoundAndVibrationTogglesPersist()
        {
            s.LoadPastIntro();
            Click(s.Left);
            // Each toggle starts on; one click turns music and effects volume to 0 and vibration
            // off.
            Click(s.MusicButton);
            Click(s.EffectsButton);
            Click(s.Vibration);
            Assert.Equal(0, SoundManager.GlobalMusicVolume);
            Assert.Equal(0, SoundManager.GlobalSoundVolume);
            Assert.False(VibrationManager.VibrationEnabled);

            // After a relaunch the volumes stay 0 and the buttons show the off sprite, and a
            // further click brings music back to 1 with the on sprite.
            Restart();
            Assert.Equal(0, SoundManager.GlobalMusicVolume);
            Assert.Equal(0, SoundManager.GlobalSoundVolume);
            Assert.Equal(s.Off, s.MusicImage.sprite);
            Assert.Equal(s.Off, s.VibrationImage.sprite);
            Click(s.Left);
            Click(s.MusicButton);
            Assert.Equal(1, SoundManager.GlobalMusicVolume);
            Assert.Equal(s.On, s.MusicImage.sprite);
        }

        [Fact]
        public void LanguageCreditsSignInAndAchievements()
        {
            s.LoadPastIntro();
            Click(s.Left);
            Click(s.LanguageButton);
            // Screen movement is disabled while the language popup is open and enabled again once
            // it closes.
            Assert.False(s.Movement.Active);
            Click(s.Languages[1]);
            // Choosing the second language switches to Turkish and relabels the list items, and
            // the language buttons' sprites mark the active choice.
            Assert.Equal(LocalizationManager.Languages.Turkish, LocalizationManager.CurrentLanguage);
            Assert.Equal("Bölüm 3", Text(3, "Name"));
            Assert.Equal("Eğitim", Text(0, "Name"));
            Assert.Equal(s.On, s.Languages[1].GetComponent<Image>().sprite);
            Assert.Equal(s.Off, s.Languages[0].GetComponent<Image>().sprite);
            Click(s.LanguageExit);
            Assert.Equal(0, s.LanguageGroup.alpha);
            Assert.True(s.Movement.Active);
            // a double tap on Language, then exit: the second tap's delay leaves the hidden screen alone
            s.LanguageButton.OnPointerClick();
            Engine.Run(0.5f);
            s.LanguageButton.OnPointerClick();
            Engine.Run(0.6f);
            Click(s.LanguageExit);
            Assert.False(s.LanguageGroup.interactable || s.LanguageGroup.blocksRaycasts);
            Assert.True(s.Movement.Active);

            // Credits show their message and make their group interactable; exit reverses both.
            Click(s.CreditsButton);
            Assert.True(s.CreditsMessage.activeSelf && s.CreditsGroup.interactable);
            Click(s.CreditsExit);
            Assert.False(s.CreditsMessage.activeSelf || s.CreditsGroup.interactable);

            Assert.True(Cloud.IsSignedIn);
            Assert.Equal(s.SignedIn, s.SignImage.sprite);
            // Signing out swaps the sprite and label key and stores autoSignin as false locally.
            Click(s.Sign);
            Assert.False(Cloud.IsSignedIn);
            Assert.Equal(s.SignedOut, s.SignImage.sprite);
            Assert.Equal("SignIn", s.SignText.LocalizationKey);
            Assert.False(SaveManager.LoadLocal("autoSignin", true));

            // Achievements pressed while signed out signs back in and opens one overlay.
            Click(s.Achievements);
            Assert.Equal(1, GenericAchievementsWrapper.OverlaysShown);
            Assert.True(Cloud.IsSignedIn);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PopupChainRunsInOrderAndTheMessageShowsOnce()
        {
            // With both levels at 3 stars, the privacy window stays hidden and the message popup
            // shows first.
            SaveManager.Save("level1", 3);
            SaveManager.Save("level2", 3);
            s.LoadPastIntro();
            Assert.False(s.PrivacyWindow.activeSelf);
            Assert.True(s.MessageChild.activeSelf);
            Click(s.MessageClose);
            Assert.False(s.MessageChild.activeSelf);
            // Closing the message should store rateus_first; SpinUntil polls for up to five
            // seconds, and the rate-us window still must not appear.
            Assert.True(SpinWait.SpinUntil(() => SaveManager.LoadLocal("rateus_first", false), 5000));
            Assert.False(s.RateUsWindow.activeSelf);

            // After a relaunch the message is not shown again.
            Restart();
            Assert.False(s.MessageChild.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ExitAsksAndQuitsOnYes()
        {
            s.LoadPastIntro();
            // Exit opens a confirmation panel; No closes it without quitting and Yes quits.
            Click(s.Exit);
            Assert.True(s.ExitPanel.activeSelf);
            Click(s.No);
            Assert.False(s.ExitPanel.activeSelf || Engine.Quitted);
            Click(s.Exit);
            Click(s.Yes);
            Assert.True(Engine.Quitted);
        }
    }
}
