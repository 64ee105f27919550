/*
 * Plays a one-time opening sequence in the menu scene. A train spawns on a path, and the camera
 * starts zoomed in near the path start, then tweens back to the origin and its full size. The menu
 * and input are switched back on afterwards. A static flag lets the intro run only on the first
 * Awake of a session; later loads signal completion at once and deactivate the object. A click
 * before skipThreshold seconds reloads the scene, which then takes that quick path.
 */
using DG.Tweening;
using Helper;
using Helper.Extensions;
using Railways.PathClasses;
using Railways.VehicleClasses;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI.MainMenuSystem
{
    public class MainMenuIntro : MonoBehaviour
    {
        [SerializeField] private float introDuration;
        [SerializeField] private float initialYOffset = 1f;
        [SerializeField][Range(0f,1f)] private float initialCameraZoom = 1f;

        [SerializeField] [Header("Skip Settings")] private bool skipable = true;
        [SerializeField] private float skipThreshold = 5f;

        [SerializeField][Header("Camera Animation")]
        private Camera camera;
        [SerializeField] private GameObject WhiteScreen;
        [SerializeField] private AnimationCurve ease;

        [SerializeField][Header("Path Spawn")]
        private Path spawnPath;
        [SerializeField] private ExtraSpawner spawner;

        [SerializeField] [Header("Delayed Activation")]
        private float delayToActivate;
        [SerializeField] private GameObject mainMenu; 
        [SerializeField] private GameObject otherSpawner; 
        
        [SerializeField] [Header("Activate At End")]
        private CameraMovement cameraMovement;
        [SerializeField] private GestureHandler gestureHandler;
        [SerializeField] private ArrowButtonsUI arrows;
        [SerializeField] private GameObject screenUI;
        [SerializeField] private TextMeshProUGUI skipText;
        
        /// <summary>
        /// Static, so it stays false after the first intro, including across scene reloads.
        /// </summary>
        private static bool PlayAnimation = true;

        public bool IntroRunning { get; private set; }

        private float runningTime = 0;
        public System.Action OnIntroComplete { get; set; }

        private void Awake()
        {
            if (PlayAnimation)
            {
                PlayIntro();
                PlayAnimation = false;
            }
            else
            {
                // This fires during Awake, so only listeners added before this Awake receive it.
                OnIntroComplete?.Invoke();
                gameObject.SetActive(false);
            }
            
        }

        private void Update()
        {
            // Time counts from the first Update after the intro starts.
            runningTime += Time.deltaTime;
            
            // Skipping works only with skipable set and only during the first skipThreshold
            // seconds.
            if (skipable && Input.GetMouseButtonDown(0) && runningTime < skipThreshold)
            {
                Skip();
            }
        }

        private void PlayIntro()
        {
            IntroRunning = true;
            
            SpawnTrain();
            StartCameraAnimation();
            DelayedActivation();
            FadeOutSkipText();
        }

        private void FadeOutSkipText()
        {
            // When skipping stops being possible, the skip text fades out over half a second.
            CoroutinedFunctions.WaitFor(skipThreshold, () => { skipText.DOFade(0f, 0.5f); });
        }

        private void SpawnTrain()
        {
            // The handler is attached before the spawner is activated, so the first spawned
            // vehicle is caught too.
            spawner.OnVehicleSpawn += FixSpawnedVehicle;
            spawner.gameObject.SetActive(true);
        }

        private void FixSpawnedVehicle(Vehicle v)
        {
            // Intro vehicles get DestroyOnPathEnd, and all their child sprites are flipped
            // vertically.
            v.gameObject.AddComponent<DestroyOnPathEnd>();
            foreach (var component in v.transform.GetComponentsInChildren<SpriteRenderer>())
            {
                component.flipY = true;
            }
        }

        private void StartCameraAnimation()
        {
            // The camera starts over the point at distance 0, the start of the path.
            var pos = spawnPath.GetPathPoints().GetPointAtDistance(0f);
            
            // The original size is kept as the tween target. With zoom 0.75, a size of 10 starts
            // at 2.5 and tweens back to 10.
            float orthographicSize = camera.orthographicSize;
            camera.orthographicSize *= 1f - initialCameraZoom;
            
            camera.transform.position = new Vector3(pos.x, pos.y + initialYOffset, camera.transform.position.z);
            // Only the move tween calls OnComplete. Both tweens share duration and ease, so they
            // end together.
            camera.transform.DOMove(new Vector3(0, 0, camera.transform.position.z), introDuration).SetEase(ease).onComplete += OnComplete;
            camera.DOOrthoSize(orthographicSize, introDuration).SetEase(ease);
            WhiteScreen.SetActive(true);
        }
        

        private void DelayedActivation()
        {
            // Input and menu stay off until the timed steps below and OnComplete turn them back
            // on.
            cameraMovement.enabled = false;
            gestureHandler.enabled = false;
            mainMenu.SetActive(false);
            otherSpawner.SetActive(false);
            screenUI.gameObject.SetActive(false);
            arrows.FadeOut();
            
            // The menu and the other spawner come back after delayToActivate, separately from the
            // camera tween.
            gameObject.WaitFor(delayToActivate, () =>
            {
                mainMenu.SetActive(true);
                otherSpawner.SetActive(true);
            });
        }

        private void OnComplete()
        {
            cameraMovement.enabled = true;
            gestureHandler.enabled = true;
            screenUI.gameObject.SetActive(true);
            arrows.FadeIn();
            IntroRunning = false;
            // Listeners here run after input and UI are restored.
            OnIntroComplete?.Invoke();
        }

        private void Skip()
        {
            // The reload skips the intro because PlayAnimation is already false.
            QuickLevelTransition.ReloadCurrentScene();
        }
    }
}
