/*
 * Drives the level's UI through button clicks on the LevelScene level, adding the canvases through
 * the extra callback. Because that callback runs on every scene build, each restart replaces the
 * UI. The recorded buttons and display fields then always point at the newest load. Btn stores
 * each button by name for Click, which invokes it and steps one frame. Each test checks one flow
 * (pause menu, level over and quick restart, timer and progress displays, or the hint) and ends by
 * asserting that Engine.Errors is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Railways.Effects;
using Railways.GameplayModes;
using Railways.SaveSystem;
using Railways.Sound;
using Railways.UI;
using Railways.UI.Ingame;
using Railways.UI.MainMenuSystem;
using Railways.UI.Popup;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Railways.Tests.LevelScene;

namespace Railways.Tests
{
    // The level's UI (pause menu, level UI, quick restart, timer/progress displays, hint), run by clicks.
    public class LevelUITests : GameTest
    {
        /// <summary>
        /// Each clip is 10 s (441000 samples at 44100 Hz). The timer test matches playing
        /// AudioSources against these exact instances.
        /// </summary>
        readonly AudioClip half = AudioClip.Create("half", 441000, 1, 44100, false), five = AudioClip.Create("five", 441000, 1, 44100, false);
        /// <summary>
        /// Btn overwrites entries by name, so after a reload Click reaches the newly built button.
        /// </summary>
        readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
        CanvasGroup levelGroup, menu;
        TextMeshProUGUI number, levelNumber, bestText;
        Image quick, timer, bar, flash;
        Animator pulse;
        GameObject best, hint;

        /// <summary>
        /// Parents only when a parent is given, keeping the local placement.
        /// </summary>
        static GameObject Go(string name, GameObject parent = null)
        {
            var go = new GameObject(name);
            if (parent) go.transform.SetParent(parent.transform, false);
            return go;
        }

        // A button with the call the scene wires to its onClick (the sender is the button, as the scene passes it).
        Button Btn(string name, GameObject parent, Action<GameObject> click = null)
        {
            // The lambda captures b, so the handler receives the button's own GameObject.
            var b = buttons[name] = Go(name, parent).AddComponent<Button>();
            if (click != null) b.onClick.AddListener(() => click(b.gameObject));
            return b;
        }

        void Click(string name)
        {
            // Runs the onClick listeners, then one frame.
            buttons[name].OnPointerClick();
            Engine.Step();
        }

        // The level scene's canvases (rebuilt on every load); the endless UI is switched on by the endless manager.
        void UI(bool withHint)
        {
            Go("Transition").AddComponent<LevelTransition>();
            var ui = Go("LevelUI");
            levelGroup = ui.AddComponent<CanvasGroup>();
            number = Go("Number", ui).AddComponent<TextMeshProUGUI>();
            Add<LevelUI>(ui, "UIParent", levelGroup, "levelNumberText", number);
            levelNumber = Go("LevelNumber", ui).AddComponent<TextMeshProUGUI>();
            levelNumber.gameObject.AddComponent<LevelNumber>();
            var pause = Btn("Pause", ui);
            // PauseButton gets the button it controls, and its handler is added to that same
            // button's onClick.
            pause.onClick.AddListener(Add<PauseButton>(pause.gameObject, "button", pause).PressedPauseButton);
            timer = Go("Timer", ui).AddComponent<Image>();
            // LevelTimerUI is reached by name from the assembly that holds LevelUI.
            timer.gameObject.AddComponent(typeof(LevelUI).Assembly.GetType("Railways.UI.LevelTimerUI"));
            bar = Go("Progress", ui).AddComponent<Image>();
            flash = Go("Flash", ui).AddComponent<Image>();
            // Flash starts clear; the timer test counts a flash only when its alpha is above 0.5.
            flash.color = Color.clear;
            Add<LevelProgressUI>(bar.gameObject, "progressBar", bar, "flashImage", flash);
            pulse = ui.AddComponent<Animator>();
            Add<LeftTimerPulseEffect>(ui, "animator", pulse);
            Add<LevelTimerSounds>(ui, "HalfTimeSFX", half, "FiveSecondLeftSFX", five);

            // Quick restart sits outside the LevelUI object, so hiding the level group does not
            // touch it. The tests read its Image's enabled flag and color.
            quick = Btn("Quick", null).gameObject.AddComponent<Image>();
            quick.gameObject.AddComponent<QuickRestartButton>();

            var m = Go("PauseMenu");
            var blur = Go("Blur", m);
            menu = m.AddComponent<CanvasGroup>();
            // The pause menu drives its own CanvasGroup plus a blur panel with a separate
            // CanvasGroup.
            var pm = Add<PauseMenu>(m, "UIParent", menu, "blur", Add<BackgroundPanel>(blur, "panel", blur.AddComponent<CanvasGroup>()));
            Btn("Resume", m, pm.Resume);
            Btn("Restart", m, pm.Restart);
            Btn("Home", m, pm.Home);
            Btn("Music", m, pm.ToggleMusic);
            Btn("Sound", m, pm.ToggleSound);

            // Starts inactive. The fixer below gets it through ActivateList, together with the
            // timed managers on "Level" and the spawner on "Trains", which already exist when
            // extra runs.
            var endlessUI = Go("EndlessUI");
            best = Go("Best", endlessUI);
            bestText = best.AddComponent<TextMeshProUGUI>();
            Add<EndlessModeUI>(endlessUI, "currentScoreText", Go("Score", endlessUI).AddComponent<TextMeshProUGUI>(), "bestScoreText", bestText, "bestScoreParent", best);
            endlessUI.SetActive(false);
            var level = GameObject.Find("Level");
            var endless = Go("Endless");
            Add<EndlessModeLevelManager>(endless, "levelFixer", Add<EndlessModeLevelFixer>(endless,
                "progressManager", level.GetComponent<TimedModeProgressManager>(), "timerManager", level.GetComponent<TimedModeLevelTimer>(),
                "spawner", GameObject.Find("Trains").GetComponent<TrainSpawner>(), "DisableList", new GameObject[0], "ActivateList", new[] { endlessUI }));

            // The hint message starts inactive; Close hides it through ShowHint.Hide.
            if (withHint)
            {
                hint = Go("Hint");
                var message = Go("Message", hint);
                message.SetActive(false);
                var sh = Add<ShowHint>(hint, "hintMessage", message);
                Btn("Close", message, _ => sh.Hide());
            }
        }

        // The main menu, enough to see where it opens: the camera moves to the level list and the list takes input.
        static void RegisterMenu() => Engine.RegisterScene(SceneLoader.MainMenuScene, "Main Menu", () =>
        {
            // The list sits at x = 20, and its CanvasGroup starts non-interactable, so the test
            // can see both the camera arriving there and the list taking input.
            var list = Go("Level List");
            list.transform.position = new Vector3(20, 0, 0);
            list.AddComponent<CanvasGroup>().interactable = false;
            Add<LevelSelectScreen>(list, "cameraMovement", Add<CameraMovement>(Go("Menu Camera"), "LevelSelectScreen", list.transform));
        });

        [Fact]
        public void PauseMenuPausesResumesTogglesRestartsAndLeavesToTheLevelList()
        {
            // Stores 7 as the best score for endless slot 0 and switches to endless mode, so the
            // paused menu shows "7" in the best-score text.
            SaveManager.Save(LevelSaveCode.GetSaveCodeForEndlessMode(0), 7);
            GameModeManager.ChangeGameMode(GameMode.Endless);
            RegisterMenu();
            var level = Load(null, 4, () => UI(false));
            Engine.Run(0.5f);
            Assert.Equal(0, menu.alpha);

            // Pausing zeroes the time scale and disables the pause button; one second later the
            // button is interactable again and the menu is fully shown.
            Click("Pause");
            Assert.Equal(0, Time.timeScale);
            Assert.False(buttons["Pause"].interactable);
            var at = level.Red.Position;
            Engine.Run(1);
            // With timeScale 0, the train does not move during a second of frames.
            Assert.Equal(at, level.Red.Position);
            Assert.True(buttons["Pause"].interactable);
            Assert.True(menu.alpha == 1 && menu.interactable);
            Assert.True(best.activeSelf);
            Assert.Equal("7", bestText.text);

            Click("Resume");
            Engine.Run(1);
            Assert.Equal(1, Time.timeScale);
            Assert.True(menu.alpha == 0 && !menu.interactable);
            Assert.False(best.activeSelf);
            Assert.NotEqual(at, level.Red.Position);

            Click("Pause");
            // Both toggles go from full volume to 0.
            Click("Music");
            Click("Sound");
            Assert.Equal(0, SoundManager.GlobalMusicVolume);
            Assert.Equal(0, SoundManager.GlobalSoundVolume);

            var first = level.Manager;
            // Restart reloads index 4, which rebuilds the UI and creates a new LevelManager at
            // normal time scale.
            Click("Restart");
            Engine.Run(0.5f);
            Assert.NotSame(first, LevelManager.Instance);
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(4, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);

            var results = new List<LevelResult>();
            // Load's result handler belongs to the first manager, so the new one is hooked here.
            LevelManager.Instance.OnLevelOver += results.Add;
            Click("Pause");
            // Home reports Quit at once; the menu at index 2 is active after 0.2 s.
            Click("Home");
            Assert.Equal(new[] { LevelResult.Quit }, results);
            Engine.Run(0.2f);
            Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            var list = GameObject.Find("Level List");
            // The menu camera has reached the list's x of 20, to 3 decimal places.
            Assert.Equal(20, GameObject.Find("Menu Camera").transform.position.x, 3);
            Assert.True(list.GetComponent<CanvasGroup>().interactable);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LevelOverHidesLevelUIAndShowsQuickRestartForItsTime()
        {
            // Index 5 is level 2, where LevelUI shows "2" and LevelNumber shows "1". With 3 s and
            // a target of 100, the level ends by time.
            var level = Load(new Setup { Time = 3, PassengerTarget = 100 }, 5, () => UI(false));
            Assert.Equal("2", number.text);
            Assert.Equal("1", levelNumber.text);
            Assert.False(quick.enabled);
            Assert.True(level.RunUntil(() => level.Results.Count > 0, 4));
            Assert.True(levelGroup.alpha == 0 && !levelGroup.interactable);
            Assert.True(quick.enabled);

            var first = level.Manager;
            Click("Quick");
            // One extra frame before reading Instance from the reloaded scene.
            Engine.Step();
            var second = LevelManager.Instance;
            Assert.NotSame(first, second);
            Assert.True(second.LevelActive);
            Assert.False(quick.enabled);

            // The second run also ends by time, bringing back the quick restart button.
            Assert.True(level.RunUntil(() => !second.LevelActive, 4));
            Assert.True(quick.enabled && buttons["Quick"].interactable);
            // After 2.6 s more, the button is no longer interactable and has faded to alpha 0, so
            // the last click leaves the same manager in place.
            Engine.Run(2.6f);
            Assert.False(buttons["Quick"].interactable);
            Assert.Equal(0, quick.color.a, 3);
            Click("Quick");
            Engine.Step();
            Assert.Same(second, LevelManager.Instance);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TimerAndProgressDisplaysFollowTheLevel()
        {
            // A 12 s level puts half time at 6 s and five seconds left at 7 s.
            var level = Load(new Setup { Time = 12 }, 4, () => UI(false));
            int pulses = 0, score = 0;
            bool flashed = false;
            // Checked every frame. Each time the Pulse trigger is set, it is counted and reset so
            // it is counted once. On each score change, it records whether the flash is visible
            // while the bar still lags the new progress. The 13 s budget covers the whole 12 s
            // level.
            bool Tick(Func<bool> until)
            {
                return level.RunUntil(() =>
                {
                    if (pulse.GetBool("Pulse")) { pulses++; pulse.ResetTrigger("Pulse"); }
                    if (level.Progress.Score != score) { score = level.Progress.Score; flashed |= flash.color.a > 0.5f && bar.fillAmount < level.Progress.Progess; }
                    return until();
                }, 13);
            }
            bool Playing(AudioClip clip) => UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(s => s.clip == clip && s.isPlaying);

            Tick(() => level.Timer.CurrentTime >= 3);
            // After 3 of 12 s, 0.75 of the timer fill remains.
            Assert.Equal(0.75f, timer.fillAmount, 2);
            // Past half time there has been one pulse, and only the half-time clip is playing.
            Tick(() => level.Timer.CurrentTime >= 6.2f);
            Assert.Equal(1, pulses);
            Assert.True(Playing(half));
            Assert.False(Playing(five));
            // At 7.2 s, 4.8 s remain: a second pulse has come and the five-second clip plays.
            Tick(() => level.Timer.CurrentTime >= 7.2f);
            Assert.Equal(2, pulses);
            Assert.True(Playing(five));
            // By the end there are six pulses in all, the five-second clip has stopped, the flash
            // is clear and the bar matches the final progress.
            Tick(() => !level.Manager.LevelActive);
            Assert.Equal(6, pulses);
            Assert.False(Playing(five));
            Assert.True(score > 0 && flashed);
            Assert.Equal(0, flash.color.a);
            Assert.Equal(level.Progress.Progess, bar.fillAmount, 3);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void HintShowsOnceStoppingTimeUntilClosed()
        {
            // Showing the hint stops the level: time scale and sound volume are both 0, and the
            // timer holds still.
            var level = Load(null, 4, () => UI(true));
            Engine.Run(0.1f);
            var message = hint.transform.Find("Message").gameObject;
            Assert.True(message.activeSelf);
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(0, SoundManager.GlobalSoundVolume);
            float t = level.Timer.CurrentTime;
            Engine.Run(1);
            Assert.Equal(t, level.Timer.CurrentTime);

            // Closing restores time scale and sound volume to 1, and the timer moves again.
            Click("Close");
            Assert.False(message.activeSelf);
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(1, SoundManager.GlobalSoundVolume);
            Engine.Run(1);
            Assert.True(level.Timer.CurrentTime > t);

            // After a restart the hint stays inactive, and the level runs straight away, counting
            // more than 0.9 s within 1 s.
            Click("Pause");
            Click("Restart");
            Engine.Run(1);
            Assert.False(hint.activeSelf);
            Assert.Equal(1, Time.timeScale);
            Assert.True(LevelManager.Instance.LevelActive && TimedModeLevelTimer.Instance.CurrentTime > 0.9f);
            Assert.Empty(Engine.Errors);
        }
    }
}
