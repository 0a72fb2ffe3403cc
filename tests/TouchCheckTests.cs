/*
 * Drives TouchCheck with scripted touches: a Began touch at the origin in one frame, then an Ended
 * touch a set time later in the next, read back through the static GetSwipe. The cases pin down
 * the direction of mostly horizontal or vertical moves, no swipe for an equal diagonal, at
 * maxTime, or at a distance of 50 or less, a Pow_Step cap of 10, and a result that is returned
 * once and then cleared.
 */
using UnityEngine;
using Xunit;

public class TouchCheckTests
{
    // A touch from (0, 0) to (x, y) that ends the given seconds after it began, with maxTime 0.5 and
    // minSwipeDist 50. The clock is put on a whole second first, so the seconds come out exact.
    static _Swipe Swipe(float x, float y, float seconds)
    {
        TouchCheck check = new GameObject("Touch").AddComponent<TouchCheck>();
        check.maxTime = 0.5f;
        check.minSwipeDist = 50;
        Time.time = (float)System.Math.Ceiling(Time.time) + 1;
        Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
        // A zero-length frame records the start without moving the clock, and it also runs
        // TouchCheck's Start.
        MonoBehaviour.RunFrame(0);
        Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = new Vector2(x, y) } };
        MonoBehaviour.RunFrame(seconds);
        Input.touches = new Touch[0];
        return TouchCheck.GetSwipe();
    }

    [Fact]
    public void SwipeGivesDirectionAndPowOnceThenClears()
    {
        _Swipe s = Swipe(300, 0, 0.25f);
        Assert.Equal(_SWIPE_TYPE._SWIPE_RIGHT, s.type);
        Assert.Equal(75, s.pow);
        Assert.Equal(1, s.Pow_Step);
        // A second read finds the result already cleared.
        Assert.Equal(_SWIPE_TYPE._SWIPE_NONE, TouchCheck.GetSwipe().type);
    }

    [Theory]
    [InlineData(-300, 20, 0.25f, _SWIPE_TYPE._SWIPE_LEFT, 1)]
    [InlineData(20, 300, 0.25f, _SWIPE_TYPE._SWIPE_UP, 1)]
    [InlineData(20, -300, 0.25f, _SWIPE_TYPE._SWIPE_DOWN, 1)]
    [InlineData(100, 100, 0.25f, _SWIPE_TYPE._SWIPE_NONE, 0)]
    [InlineData(3000, 0, 0.25f, _SWIPE_TYPE._SWIPE_RIGHT, 10)]
    [InlineData(300, 0, 0.5f, _SWIPE_TYPE._SWIPE_NONE, 0)]
    [InlineData(50, 0, 0.25f, _SWIPE_TYPE._SWIPE_NONE, 0)]
    [InlineData(51, 0, 0.25f, _SWIPE_TYPE._SWIPE_RIGHT, 0)]
    public void SwipeLimitsDirectionsAndPowStepCap(float x, float y, float seconds, _SWIPE_TYPE type, int step)
    {
        _Swipe s = Swipe(x, y, seconds);
        Assert.Equal(type, s.type);
        Assert.Equal(step, s.Pow_Step);
    }
}
