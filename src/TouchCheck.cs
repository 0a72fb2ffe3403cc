/*
 * Detects single-finger swipes on the first touch and publishes them through a static result that
 * callers poll. Update records time and position when the touch begins. When it ends, SwipeFunc
 * runs only if the gesture was faster than maxTime and longer than minSwipeDist. SwipeFunc writes
 * direction and strength into Result_Swipe, and GetSwipe returns a copy and clears it, so each
 * swipe is read once.
 */
using UnityEngine;

public enum _SWIPE_TYPE
{
    _SWIPE_NONE,
    _SWIPE_LEFT,
    _SWIPE_RIGHT,
    _SWIPE_UP,
    _SWIPE_DOWN
};

[System.Serializable]

public struct _Swipe
{
    public _SWIPE_TYPE type;
    public float pow;
    public int Pow_Step;
    public void clear()
    {
        type = _SWIPE_TYPE._SWIPE_NONE;
        pow = 0.0f;
        Pow_Step = 0;
    }
};

public class TouchCheck : MonoBehaviour
{
    public float maxTime;
    public float minSwipeDist;
    float startTime;
    float endTime;
    Vector3 startPos;
    Vector3 endPos;
    float swipeDistance;
    float swipeTime;

    /// <summary>
    /// Being static, the result is shared by all TouchCheck instances and readers, and a new swipe
    /// overwrites one that has not been read yet.
    /// </summary>
    public static _Swipe Result_Swipe = new _Swipe();
    // Use this for initialization
    void Start()
    {
        Result_Swipe.clear();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                startTime = Time.time;
                startPos = touch.position;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                endTime = Time.time;
                endPos = touch.position;
                swipeDistance = (endPos - startPos).magnitude;
                swipeTime = endTime - startTime;

                if (swipeTime < maxTime && swipeDistance > minSwipeDist)
                    SwipeFunc();
            }
        }
    }

    public static _Swipe GetSwipe()
    {
        _Swipe temp;
        temp = new _Swipe();

        temp.type = Result_Swipe.type;
        temp.pow = Result_Swipe.pow;
        temp.Pow_Step = Result_Swipe.Pow_Step;

        // Clearing after the copy means a second call before the next swipe returns _SWIPE_NONE
        // with zero strength.
        Result_Swipe.clear();

        return temp;
    }

    void SwipeFunc()
    {

        Vector2 distance = endPos - startPos;

        // maxTime - swipeTime is positive here, so faster and longer swipes score higher: 300
        // pixels in 0.2 s with maxTime 0.5 gives pow 90 and Pow_Step 1, and the step is capped at
        // 10.
        Result_Swipe.pow = swipeDistance * (maxTime - swipeTime);
        Result_Swipe.Pow_Step = (int)(Result_Swipe.pow / 60.0f);
        if(Result_Swipe.Pow_Step >= 10)
        {
            Result_Swipe.Pow_Step = 10;
        }
        // When both axes move by equal amounts, neither branch runs and type keeps its previous
        // value, though pow has already been updated.
        if (Mathf.Abs(distance.x) > Mathf.Abs(distance.y))
        {
            if (endPos.x > startPos.x)
            {
                Result_Swipe.type = _SWIPE_TYPE._SWIPE_RIGHT;
            }
            else
            {
                Result_Swipe.type = _SWIPE_TYPE._SWIPE_LEFT;
            }
        }
        else if (Mathf.Abs(distance.x) < Mathf.Abs(distance.y))
        {
            if (endPos.y > startPos.y)
            {
                Result_Swipe.type = _SWIPE_TYPE._SWIPE_UP;
            }
            else
            {
                Result_Swipe.type = _SWIPE_TYPE._SWIPE_DOWN;
            }
        }
    }
}
