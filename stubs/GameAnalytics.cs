// Stand-in for the GameAnalytics side that GA_Progression calls. It is not the SDK and sends nothing
// anywhere: GA_Wrapper keeps each progression event in Events, where a host reads it, and logs it.
using System.Collections.Generic;
using GameAnalyticsSDK.Setup;
using UnityEngine;

namespace GameAnalyticsSDK.Setup
{
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    }
}

namespace GameAnalyticsSDK.Wrapper
{
    /// <summary>One progression event; Score is null when it came without one.</summary>
    public record ProgressionEvent(GAProgressionStatus Status, string Progression01, string Progression02, string Progression03, int? Score, IDictionary<string, object> Fields);

    public static class GA_Wrapper
    {
        public static readonly List<ProgressionEvent> Events = new List<ProgressionEvent>();

        public static void AddProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, IDictionary<string, object> fields)
        {
            Add(new ProgressionEvent(progressionStatus, progression01, progression02, progression03, null, fields));
        }

        public static void AddProgressionEventWithScore(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score, IDictionary<string, object> fields)
        {
            Add(new ProgressionEvent(progressionStatus, progression01, progression02, progression03, score, fields));
        }

        static void Add(ProgressionEvent e)
        {
            Events.Add(e);
            Debug.Log(e);
        }
    }
}
