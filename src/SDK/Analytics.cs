/*
 * Reports level start, completion and failure events to both Firebase Analytics and Facebook App
 * Events. Event names append the level number to a fixed prefix, so completing level 7 logs
 * completed_level_7, and both services receive the same parameter names. Each public method first
 * starts the SDKs lazily. It then sends to each service only if that service reports itself
 * initialized, so events logged while Firebase is still resolving dependencies are not sent to
 * Firebase.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

namespace Railways.SDK
{
    public static class Analytics
    {
        public static bool Initialized { get; private set; }

        /// <summary>
        /// Marks itself initialized as soon as both inits have been requested. Firebase finishes
        /// asynchronously and may fail, so this flag does not mean both SDKs are ready.
        /// </summary>
        public static void Init()
        {
            if (!Firebase.Initialized)
            {
                Firebase.Init();
            }

            if (!FB.IsInitialized)
            {
                FB.Init();
            }

            Initialized = true;
        }

        private const string EVENT_LEVEL_STARTED = "started_level_";
        private const string EVENT_LEVEL_COMPLETED = "completed_level_";
        private const string EVENT_LEVEL_FAILED = "failed_level_";
        private const string EVENT_ENDLESS_LEVEL_STARTED = "endless_started_level_";
        private const string EVENT_ENDLESS_LEVEL_COMPLETED = "endless_completed_level_";
        /// <summary>
        /// These helpers join the prefix and the number with no separator beyond the prefix's
        /// trailing underscore.
        /// </summary>
        private static string Event_LevelStarted(int levelNumber)
        {
            return string.Format("{0}{1}", EVENT_LEVEL_STARTED, levelNumber);
        }

        private static string Event_LevelCompleted(int levelNumber)
        {
            return string.Format("{0}{1}", EVENT_LEVEL_COMPLETED, levelNumber);
        }

        private static string Event_LevelFailed(int levelNumber)
        {
            return string.Format("{0}{1}", EVENT_LEVEL_FAILED, levelNumber);
        }


        private const string PARAM_STAR_GAINED = "Star Gained";
        private const string PARAM_TIME_TAKEN = "Time Taken";
        private const string PARAM_NUMBER_TRIES = "Number Of Tries";
        private const string PARAM_LEVEL_FAILED = "Failure Reason";
        private const string PARAM_LEVEL_SCORE = "";

        /// <summary>
        /// Logs the level start event. LevelAnalytics calls this once per level from its Start.
        /// </summary>
        public static void LevelOpened(int levelNumber)
        {
            if (!Initialized)
            {
                Init();
            }

            if (Firebase.Initialized)
            {
                global::Firebase.Analytics.FirebaseAnalytics.LogEvent(Event_LevelStarted(levelNumber));
            }

            if (FB.IsInitialized)
            {
                FB.LogAppEvent(Event_LevelStarted(levelNumber));
            }
        }

        public static void LevelCompleted(int levelNumber, int starsGained, float timeTaken, int noOfTries)
        {
            if (!Initialized)
            {
                Init();
            }

            if (Firebase.Initialized)
            {
                // Firebase takes typed Parameter objects while Facebook takes a name-to-object
                // dictionary. Both carry stars, time and tries under identical keys.
                global::Firebase.Analytics.FirebaseAnalytics.LogEvent(Event_LevelCompleted(levelNumber),
                    new global::Firebase.Analytics.Parameter(PARAM_STAR_GAINED, starsGained),
                    new global::Firebase.Analytics.Parameter(PARAM_TIME_TAKEN, timeTaken),
                    new global::Firebase.Analytics.Parameter(PARAM_NUMBER_TRIES, noOfTries));
            }

            if (FB.IsInitialized)
            {
                var parameters = new Dictionary<string, object>() {
                { PARAM_STAR_GAINED, starsGained},
                {PARAM_TIME_TAKEN, timeTaken },
                {PARAM_NUMBER_TRIES, noOfTries }
            };
                FB.LogAppEvent(Event_LevelCompleted(levelNumber), parameters: parameters);
            }
        }

        public static void LevelFailed(int levelNumber, LevelResult reason)
        {
            if (!Initialized)
            {
                Init();
            }

            if (Firebase.Initialized)
            {
                // The failure reason is sent as the text of the LevelResult name, for example
                // Crashed.
                global::Firebase.Analytics.FirebaseAnalytics.LogEvent(Event_LevelFailed(levelNumber),
                    new global::Firebase.Analytics.Parameter(PARAM_LEVEL_FAILED, reason.ToString()));
            }

            if (FB.IsInitialized)
            {
                var parameters = new Dictionary<string, object>() {
                    { PARAM_LEVEL_FAILED, reason.ToString()}
                };
                FB.LogAppEvent(Event_LevelFailed(levelNumber), parameters: parameters);
            }
        }
    }

}
