/*
 * Builds the main menu scene (index 2) in code on every load. It also registers indices 3 up to 3
 * + LevelSaveCode.Count, each holding only a LevelTransition. Build creates the camera, gesture
 * and arrow input shared by all screens, then the main, settings, level-select, intro and popup
 * screens. It stores the objects the tests need in public fields, which each build overwrites.
 * Tap, Swipe and Click send input at a fixed point or a button and then run time, so that 1 s
 * camera moves can finish; ListLayout places list items along a fixed vertical step.
 */
using System.Collections.Generic;
using Helper;
using Railways.Extra;
using Railways.Extra.ExtraSpawnerSystem;
using Railways.PathClasses;
using Railways.Sound;
using Railways.UI;
using Railways.UI.MainMenuSystem;
using Railways.UI.Popup;
using Railways.VehicleClasses;
using Railways.VehicleClasses.TrainSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Railways.Tests
{
    // Scene 2 (main menu) built as its scripts expect it; scenes 3 (tutorial) and 4+ (levels) hold only a LevelTransition.
    public class MainMenuScene
    {
        /// <summary>
        /// Camera targets: settings to the left and the level list to the right, both at the main
        /// camera's z of -10.
        /// </summary>
        public static readonly Vector3 SettingsAt = new Vector3(-20, 0, -10), LevelsAt = new Vector3(20, 0, -10);
        public readonly Sprite[] StarSprites = { Spr("0"), Spr("1"), Spr("2"), Spr("3") };
        public readonly Sprite On = Spr("on"), Off = Spr("off"), SignedIn = Spr("in"), SignedOut = Spr("out");
        public readonly AudioClip Music = AudioClip.Create("menu", 44100, 1, 44100, false);
        public int Builds;

        public Camera Cam;
        public CameraMovement Movement;
        public GestureHandler Gesture;
        public CanvasGroup MenuGroup, SettingsGroup, LevelsGroup, LanguageGroup, CreditsGroup;
        public Button Left, Right, Play, Exit, Yes, No, SettingsHome, LevelsHome, MusicButton, EffectsButton, LanguageButton,
            CreditsButton, CreditsExit, LanguageExit, Vibration, Sign, Achievements, MessageClose, TimedMode, EndlessMode;
        public Image MusicImage, EffectsImage, VibrationImage, SignImage;
        public LocalizedTextMeshPro SignText;
        public MainMenuIntro Intro;
        public GameObject MenuUI, ScreenUI, ExitPanel, CreditsMessage, Pulse, PrivacyWindow, MessageChild, RateUsWindow;
        public Path IntroTrack;
        public ScrollList List;
        public Transform Content;
        public Button[] Languages;

        public MainMenuScene()
        {
            // Constructing the object only registers the scenes; the fields fill once index 2 is
            // loaded.
            Engine.RegisterScene(2, "MainMenu", Build);
            for (int i = 3; i < 4 + SaveSystem.LevelSaveCode.Count; i++)
                Engine.RegisterScene(i, "Level", () => new GameObject("LevelTransition").AddComponent<LevelTransition>());
        }

        // The menu after its intro: a first load skipped by a tap, as a player does.
        public void LoadPastIntro()
        {
            // Loading starts the intro, the tap skips it, and one second of frames follows.
            Engine.LoadSceneNow(2);
            Tap();
            Engine.Run(1);
        }

        public static void Tap()
        {
            // All menu gestures start from this one screen point.
            Engine.Press(new Vector2(540, 960));
            Engine.Step();
            Engine.Release();
            Engine.Step();
        }

        public static void Swipe(float dx)
        {
            Engine.Press(new Vector2(540, 960));
            Engine.Step();
            // Moves dx pixels horizontally within one frame; Build sets MinSwipeDistance to 20 for
            // comparison.
            Engine.Move(new Vector2(540 + dx, 960));
            Engine.Step();
            Engine.Release();
            // 1.5 s covers the 1 s camera move set in Build.
            Engine.Run(1.5f);
        }

        public static void Click(Button b)
        {
            b.OnPointerClick();
            Engine.Run(1.5f);
        }

        /// <summary>
        /// Item i is Content's i-th child in sibling order.
        /// </summary>
        public ListItem Item(int i) => Content.GetChild(i).GetComponent<ListItem>();

        /// <summary>
        /// child is a path under the item, such as "Stars" or "PlayTimed".
        /// </summary>
        public T Find<T>(int item, string child) where T : Component => Content.GetChild(item).Find(child).GetComponent<T>();

        void Build()
        {
            // Counts builds, rising by one on each load of index 2.
            Builds++;
            Add<LevelTransition>(Go("LevelTransition"));
            Add<SoundFader>(Go("SoundFader"));
            Add<MusicPlayer>(Go("Music"), "Music", Music, "Volume", 0.5f);

            var main = Go("MainAnchor").transform;
            var settingsAt = Go("SettingsAnchor").transform;
            var levelsAt = Go("LevelsAnchor").transform;
            settingsAt.position = SettingsAt;
            levelsAt.position = LevelsAt;
            var camGo = Go("Main Camera");
            camGo.tag = "MainCamera";
            camGo.transform.position = new Vector3(0, 0, -10);
            Cam = Add<Camera>(camGo);
            Cam.orthographicSize = 10;
            // The camera glides between the main, settings and level-select anchors over 1 s.
            Movement = Add<CameraMovement>(camGo, "moveDuration", 1f, "MainMenuScreen", main, "SettingsScreen", settingsAt, "LevelSelectScreen", levelsAt);
            Gesture = Add<GestureHandler>(Go("Gesture"), "MinSwipeDistance", 20f, "DebugSwipes", false);

            ScreenUI = Go("ScreenUI");
            var arrowsGo = Go("Arrows", ScreenUI);
            var arrows = Add<ArrowButtonsUI>(arrowsGo, "group", Add<CanvasGroup>(arrowsGo));
            Left = Btn("Left", arrowsGo, arrows.LeftArrowClicked);
            Right = Btn("Right", arrowsGo, arrows.RightArrowClicked);
            // A shared name/value array given to MainMenu, SettingsScreen and LevelSelectScreen,
            // so all three use the same camera movement, gesture and arrows.
            object[] screen = { "cameraMovement", Movement, "gesture", Gesture, "arrows", arrows };

            var exitGo = Go("ExitPopup");
            // The exit panel starts inactive; ShowExitPopup gets it together with its two buttons.
            ExitPanel = Go("Panel", exitGo, false);
            Yes = New<Button>("Yes", ExitPanel);
            No = New<Button>("No", ExitPanel);
            var exitPopup = Add<ShowExitPopup>(exitGo, "panel", ExitPanel, "yesButton", Yes, "noButton", No);

            MenuUI = Go("MainMenu");
            MenuGroup = Add<CanvasGroup>(MenuUI);
            var menu = Add<MainMenu>(MenuUI, screen);
            // Set separately because the params slot of Add already carries the shared screen
            // array.
            Engine.SetField(menu, "titleAnimator", Add<Animator>(MenuUI));
            Engine.SetField(menu, "buttonsAnimator", Add<Animator>(Go("Buttons", MenuUI)));
            Engine.SetField(menu, "exitPopup", exitPopup);
            Play = Btn("Play", MenuUI, menu.OnClick_Play);
            Exit = Btn("Exit", MenuUI, menu.OnClick_Exit);

            BuildSettings(screen);
            BuildLevelSelect(screen);
            BuildIntro(arrows);
            BuildPopups();
        }

        void BuildSettings(object[] screen)
        {
            var go = Go("Settings");
            // Settings and level select start non-interactable, while the main menu group is left
            // at its defaults.
            SettingsGroup = Add<CanvasGroup>(go, "interactable", false);
            var home = HomeButton(go, out SettingsHome);
            var languagesGo = Go("Languages", go);
            LanguageGroup = Add<CanvasGroup>(languagesGo);
            var box = Go("Box", languagesGo);
            var exit = HomeButton(languagesGo, out LanguageExit);
            // Five language buttons, one per LocalizationManager.Languages value from 0 to 4. Each
            // is named after its enum value and given its index as "language".
            Languages = new Button[5];
            for (int i = 0; i < 5; i++)
            {
                var b = Add<LanguageButton>(Go(((LocalizationManager.Languages)i).ToString(), box), "language", i, "SelectedSprite", On, "DeselectedSprite", Off);
                Add<Image>(b.gameObject);
                Languages[i] = Add<Button>(b.gameObject);
                Languages[i].onClick.AddListener(b.OnClick);
            }
            // The language screen has its own exit button and shares the settings home button.
            var languages = Add<LanguageSelectionScreen>(languagesGo, "languageBox", box, "exitButton", exit, "homeButton", home, "buttonsParent", box.transform);

            var creditsGo = Go("Credits", go);
            // Credits start hidden: alpha 0, not interactable and not blocking raycasts.
            CreditsGroup = Add<CanvasGroup>(creditsGo, "alpha", 0f, "interactable", false, "blocksRaycasts", false);
            CreditsMessage = Go("Message", creditsGo, false);
            var credits = Add<CreditsScreen>(creditsGo, "group", CreditsGroup, "messageScreen", CreditsMessage,
                "exitButton", HomeButton(creditsGo, out CreditsExit), "homeButton", home);

            var settings = Add<SettingsScreen>(go, screen);
            // Set after Add for the same reason as MainMenu's fields: the params slot already
            // holds the screen array.
            Engine.SetField(settings, "MusicButton", Toggle(go, "MusicToggle", out MusicImage));
            Engine.SetField(settings, "EffectsButton", Toggle(go, "EffectsToggle", out EffectsImage));
            Engine.SetField(settings, "LanguageScreen", languages);
            Engine.SetField(settings, "creditsScreen", credits);
            Engine.SetField(settings, "homeButton", home);
            MusicButton = Btn("Music", go, settings.OnClick_Music);
            EffectsButton = Btn("Effects", go, settings.OnClick_Effects);
            LanguageButton = Btn("Language", go, settings.OnClick_Language);
            CreditsButton = Btn("CreditsButton", go, settings.OnClick_Credits);

            var vib = Go("Vibration", go);
            Vibration = Add<Button>(vib);
            VibrationImage = Add<Image>(vib);
            Add<VibrationButton>(vib, "button", Vibration, "image", VibrationImage, "onSprite", On, "offSprite", Off);

            var sign = Go("SignInOut", go);
            SignImage = Add<Image>(sign);
            var textGo = Go("Text", sign);
            Add<TextMeshProUGUI>(textGo);
            SignText = Add<LocalizedTextMeshPro>(textGo);
            // Signed in, it shows the "SignOut" text id and the signed-in sprite; signed out, it
            // shows "SignIn" and the signed-out sprite.
            var s = Add<SignInOutButton>(sign, "image", SignImage, "signedInSprite", SignedIn, "signedOutSprite", SignedOut,
                "text", SignText, "signedInID", "SignOut", "signedOutID", "SignIn");
            Sign = Add<Button>(sign);
            Sign.onClick.AddListener(s.OnClick);
            // The Button and the AchievementButton sit on separate objects, and the click calls
            // the component's OnClick.
            Achievements = Btn("Achievements", go, Add<AchievementButton>(Go("AchievementButton", go)).OnClick);
        }

        void BuildLevelSelect(object[] screen)
        {
            var go = Go("LevelSelect");
            LevelsGroup = Add<CanvasGroup>(go, "interactable", false);
            var levels = Add<LevelSelectScreen>(go, screen);
            Engine.SetField(levels, "homeButton", HomeButton(go, out LevelsHome));

            var listGo = Go("List", go);
            Content = Go("Content", listGo).transform;
            Add<ListLayout>(Content.gameObject);
            // Items are fixed at height 1 with spacing 0.1, which matches ListLayout's step of
            // 1.1.
            List = Add<ScrollList>(listGo, "Content", Content, "Center", Go("Center", listGo).transform, "moveSpeed", 0.01f, "slowDownSpeed", 5f,
                "snapSpeed", 10f, "itemMaxHeight", 1f, "itemMinHeight", 1f, "itemSpacing", 0.1f);
            // An empty LevelPreviews array is passed.
            Add<ListPopulater>(listGo, "List", List, "ItemPrefab", ItemPrefab(), "Content", Content, "LevelPreviews", new Sprite[0]);

            var timed = ModeButton(go, GameMode.Timed, out TimedMode);
            var endless = ModeButton(go, GameMode.Endless, out EndlessMode);
            // The pulse object sits under the endless mode button.
            Pulse = Go("Pulse", endless);
            Add<PulseEndlessModeButton>(Pulse);
            Add<DisableModeButtonOnTutorialLevel>(Go("ModeButtons", go), "list", List, "timedButton", timed, "endlessButton", endless);
        }

        ListItem ItemPrefab()
        {
            // The item is built inside the Prefab.Build callback and taken out through the
            // captured variable.
            ListItem item = null;
            Prefab.Build("Assets", _ =>
            {
                var go = Go("Item");
                item = Add<ListItem>(go, "scalers", new ItemScaler[0], "faders", new ItemFader[0]);
                var name = Go("Name", go);
                Add<TextMeshProUGUI>(name);
                // Each part is tied to one mode: stars and star lock to Timed, best score and
                // score lock to Endless.
                var stars = Mode(go, "Stars", GameMode.Timed);
                var best = Mode(go, "Best", GameMode.Endless);
                var starLock = Mode(go, "StarLock", GameMode.Timed);
                var scoreLock = Mode(go, "ScoreLock", GameMode.Endless);
                Add<ListItemSettings>(go, "preview", Add<Image>(go), "textLarge", Add<LocalizedTextMeshPro>(name), "textSmall", New<TextMeshProUGUI>("Number", go),
                    "timedPlayButton", PlayBtn(go, "PlayTimed"), "endlessPlayButton", PlayBtn(go, "PlayEndless"),
                    "starParent", stars, "star", Add<Image>(stars.gameObject), "starSprites", StarSprites,
                    "endlessScoreParent", best, "endlessScoreText", Add<TextMeshProUGUI>(best.gameObject),
                    "StarsNeeded", starLock, "starsNeededText", Add<TextMeshProUGUI>(starLock.gameObject),
                    "endlessLockParent", scoreLock, "endlessLockText", Add<TextMeshProUGUI>(scoreLock.gameObject));
            });
            return item;
        }

        void BuildIntro(ArrowButtonsUI arrows)
        {
            IntroTrack = Add<Path>(Go("IntroTrack"));
            // Runs from (-2, -12) through the origin to (2, 12), crossing the camera's view (y
            // from -10 to 10 at size 10) from bottom to top.
            IntroTrack.SetPoints(new List<Vector3> { new Vector3(-2, -12), new Vector3(0, 0), new Vector3(2, 12) }, Path.Type.Normal);
            Train train = null;
            // A minimal train prefab, taken out through the captured variable like the list item.
            Prefab.Build("Train", go =>
            {
                Add<Rigidbody2D>(go);
                Add<VehicleMovement>(go);
                train = Add<Train>(go);
                Add<VehicleHapticHandler>(go);
                Add<VehiclePassengerCarrier>(go);
            });
            // The spawner's object starts inactive. Its single entry puts the intro train on the
            // intro track with speed overridden to 10.
            var spawner = Add<ExtraSpawner>(Go("IntroSpawner", null, false), "spawnObjects", new[]
            {
                new SpawnObject { prefabs = new Vehicle[] { train }, path = IntroTrack, overrideSpeed = true, speed = 10 },
            });
            Add<ModifyMainMenuTrains>(Go("ModifyTrains"), "spawner", spawner);
            var white = Go("WhiteScreen", null, false);
            // Three-second intro starting at half zoom. The intro gets every object it drives:
            // camera, white screen, both spawners, main menu, camera movement, gesture, arrows and
            // screen UI.
            Intro = Add<MainMenuIntro>(Go("Intro"), "introDuration", 3f, "initialCameraZoom", 0.5f, "skipThreshold", 2f, "camera", Cam,
                "WhiteScreen", white, "spawnPath", IntroTrack, "spawner", spawner, "delayToActivate", 1f, "mainMenu", MenuUI,
                "otherSpawner", Go("Trains"), "cameraMovement", Movement, "gestureHandler", Gesture, "arrows", arrows, "screenUI", ScreenUI);
            // The skip text is a child of the intro object.
            Engine.SetField(Intro, "skipText", New<TextMeshProUGUI>("SkipText", Intro));
            Add<InitializeCloudOnce>(Go("CloudOnce"), "intro", Intro);
        }

        void BuildPopups()
        {
            var privacy = Go("PrivacyPopup");
            PrivacyWindow = Go("PrivacyPolicy", privacy, false);
            var message = Go("MessagePopup");
            MessageChild = Go("Message", message, false);
            var rate = Go("RateUsPopup");
            RateUsWindow = Go("RateUs", rate, false);
            // Order matters: MessageClose hides popups[1], the message popup.
            var popups = new PopupScreenBase[]
            {
                Add<ShowPrivacyPolicy>(privacy, "privacyPolicy", Add<PrivacyPolicy>(PrivacyWindow)),
                Add<ShowMessagePopup>(message, "child", MessageChild, "saveCode", "news"),
                Add<ShowRateUs>(rate, "rateusScreen", Add<RateUs>(RateUsWindow)),
            };
            MessageClose = Btn("Close", MessageChild, popups[1].Hide);
            Add<MainMenuPopupEnabler>(Go("Popups", MenuUI), "popupList", popups);
        }

        /// <summary>
        /// Returns the UIButton that screens take as homeButton, and gives out the raw Button for
        /// clicking.
        /// </summary>
        UIButton HomeButton(GameObject parent, out Button button)
        {
            var go = Go("Home", parent);
            button = Add<Button>(go);
            return Add<UIButton>(go, "button", button, "image", Add<Image>(go));
        }

        ToggleButton Toggle(GameObject parent, string name, out Image image)
        {
            var go = Go(name, parent);
            image = Add<Image>(go);
            return Add<ToggleButton>(go, "target", image, "activeSprite", On, "disabledSprite", Off);
        }

        GameModeUIButton ModeButton(GameObject parent, GameMode mode, out Button button)
        {
            var go = Go(mode.ToString(), parent);
            button = Add<Button>(go);
            var b = Add<GameModeUIButton>(go, "gameMode", mode, "button", button, "icon", Add<Image>(go), "selectedSprite", On, "notSelectedSprite", Off);
            button.onClick.AddListener(b.ChangeGameMode);
            return b;
        }

        static GameModeDependentGameObject Mode(GameObject parent, string name, GameMode mode) =>
            New<GameModeDependentGameObject>(name, parent, "activeOnMode", mode);

        static PlayButton PlayBtn(GameObject parent, string name)
        {
            var p = New<PlayButton>(name, parent, "PlayAnimation", "Play", "LockAnimation", "Lock");
            Add<Animator>(p.gameObject);
            Btn(p.gameObject, p.OnClick_Play);
            return p;
        }

        static Sprite Spr(string name)
        {
            var s = Sprite.Create(null, new Rect(), Vector2.zero);
            s.name = name;
            return s;
        }

        /// <summary>
        /// Every object gets a RectTransform. The parent may be a GameObject or any Component, and
        /// an object built inactive stays inactive until a script switches it on.
        /// </summary>
        static GameObject Go(string name, Object parent = null, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent) go.transform.SetParent(parent is GameObject g ? g.transform : ((Component)parent).transform, false);
            go.SetActive(active);
            return go;
        }

        static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            var c = go.AddComponent<T>();
            // fields must come in name/value pairs.
            for (int i = 0; i < fields.Length; i += 2)
                Engine.SetField(c, (string)fields[i], fields[i + 1]);
            return c;
        }

        static T New<T>(string name, Object parent, params object[] fields) where T : Component => Add<T>(Go(name, parent), fields);

        static Button Btn(string name, Object parent, UnityAction action) => Btn(Go(name, parent), action);

        /// <summary>
        /// Adds a Button to an existing object and wires the action straight to onClick.
        /// </summary>
        static Button Btn(GameObject go, UnityAction action)
        {
            var b = go.AddComponent<Button>();
            b.onClick.AddListener(action);
            return b;
        }
    }

    // What the Content's VerticalLayoutGroup does in the scene: item i sits i steps below the first.
    public class ListLayout : MonoBehaviour
    {
        /// <summary>
        /// Lays items out once at start, so their positions are right before the first LateUpdate.
        /// </summary>
        void Start() => LateUpdate();

        void LateUpdate()
        {
            // Item i sits at y = -(0.5 + 1.1 i), so item 0 is at -0.5 and item 2 at -2.7. It runs
            // every frame, so items added later are placed too.
            for (int i = 0; i < transform.childCount; i++)
                transform.GetChild(i).localPosition = new Vector3(0, -(0.5f + i * 1.1f));
        }
    }
}
