/*
 * Turns game progression calls into GameAnalytics progression events. Each public overload takes
 * one to three level strings, an optional integer score and a fields dictionary. It fills the
 * unused levels with null and forwards everything to CreateEvent, which then picks the wrapper's
 * scored or unscored call.
 */
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK.Setup;
using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK.Events
{
    public static class GA_Progression
    {
        /// <summary>
        /// Levels two and three go out as null, and the fields dictionary is forwarded unchanged,
        /// so the wrapper decides how null levels or a null dictionary are handled.
        /// </summary>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, null, null, null, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, null, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, null, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, int score, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, null, null, score, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, score, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, score, fields);
        }

        /// <summary>
        /// Score is nullable so the overloads without a score can pass null and reach the unscored
        /// wrapper call; a score of 0 still counts as given and goes through
        /// AddProgressionEventWithScore.
        /// </summary>
        private static void CreateEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int? score, IDictionary<string, object> fields)
        {
            if (score.HasValue)
            {
                GA_Wrapper.AddProgressionEventWithScore(progressionStatus, progression01, progression02, progression03, score.Value, fields);
            }
            else
            {
                GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, progression03, fields);
            }        
        }
    }
}
