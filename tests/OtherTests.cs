using System.Collections.Generic;
using GameAnalyticsSDK.Events;
using GameAnalyticsSDK.Setup;
using GameAnalyticsSDK.Wrapper;
using UnityEngine;
using Xunit;

public class OtherTests
{
    [Fact]
    public void AniMationSpeedSetsTheDefaultClipsStateSpeedAtStart()
    {
        GameObject model = new GameObject("Model");
        Animation anim = model.AddComponent<Animation>();
        anim.clip = new AnimationClip { name = "walk" };
        model.AddComponent<aniMationSpeed>().Speed = 0.5f;
        // One frame is enough, because RunFrame calls each new MonoBehaviour's Start before its
        // Update.
        MonoBehaviour.RunFrame(0.02f);
        Assert.Equal(0.5f, anim["walk"].speed);
    }

    [Fact]
    public void ProgressionEventsReachTheWrapperWithAScoreOfZeroTakingTheWithScoreCall()
    {
        IDictionary<string, object> f = new Dictionary<string, object> { { "coins", 3 } };
        GA_Wrapper.Events.Clear();
        GA_Progression.NewEvent(GAProgressionStatus.Start, "w", f);
        GA_Progression.NewEvent(GAProgressionStatus.Start, "w", "l", f);
        GA_Progression.NewEvent(GAProgressionStatus.Start, "w", "l", "s", f);
        // Score 0 must arrive as 0, not null, which shows the with-score call is taken even for
        // zero.
        GA_Progression.NewEvent(GAProgressionStatus.Complete, "w", 0, f);
        GA_Progression.NewEvent(GAProgressionStatus.Complete, "w", "l", 5, f);
        GA_Progression.NewEvent(GAProgressionStatus.Fail, "w", "l", "s", 7, null);
        Assert.Equal(new[] {
            new ProgressionEvent(GAProgressionStatus.Start, "w", null, null, null, f),
            new ProgressionEvent(GAProgressionStatus.Start, "w", "l", null, null, f),
            new ProgressionEvent(GAProgressionStatus.Start, "w", "l", "s", null, f),
            new ProgressionEvent(GAProgressionStatus.Complete, "w", null, null, 0, f),
            new ProgressionEvent(GAProgressionStatus.Complete, "w", "l", null, 5, f),
            new ProgressionEvent(GAProgressionStatus.Fail, "w", "l", "s", 7, null) }, GA_Wrapper.Events);
    }
}
