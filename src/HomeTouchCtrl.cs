/*
 * Turns the home field left or right on a horizontal swipe, but only while the field-change
 * trigger is held. The press and release handlers set the flag, and each successful turn clears
 * it, so one hold gives one turn.
 */
using UnityEngine;

public class HomeTouchCtrl : HomeBehaviour
{
    bool isFieldChange;

    void Start()
    {
        Gesture.onSwipingE += onSwiping;
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        Gesture.onSwipingE -= onSwiping;
    }

    // フィールドの移動
    public void OnPressFieldChangeTrigger()
    {
        isFieldChange = true;
    }

    public void OnReleaseFieldChangeTrigger()
    {
        isFieldChange = false;
    }

    // フィールドのスワイプ移動
    void onSwiping(SwipeInfo swipeInfo)
    {
        if(!isFieldChange)
        {
            return;
        }
        
        Vector2 startPoint = swipeInfo.startPoint;
        Vector2 endPoint = swipeInfo.endPoint;

        // Points are scaled to a 720 by 1280 reference screen, so the distance threshold means the
        // same on any resolution.
        startPoint.x = startPoint.x * (720f / Screen.width);
        startPoint.y = startPoint.y * (1280f / Screen.height);
        endPoint.x = endPoint.x * (720f / Screen.width);
        endPoint.y = endPoint.y * (1280f / Screen.height);
        
        float sqrMagnitude = (startPoint - endPoint).magnitude;
        if(sqrMagnitude > WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.IS_FIELD_CHANGE_SWIPE_THRESHOLD)
        {
            float angle = swipeInfo.angle;
            float borl = WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.IS_FIELD_CHANGE_SWIPE_HORIZONTAL_RANGE;
            // With a range of 30, angles from 0 to 30 or 330 to 360 turn right and 150 to 210 turn
            // left. The exact bounds and all other angles do nothing. A right swipe is ignored
            // during the tutorial.
            if((0f < angle && angle < borl) || ((360f - borl) < angle && angle < 360f))
            {
                if(WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
                {
                    return;
                }
                HomeQuestCtrl.TurnBGRight();
                isFieldChange = false;
            }
            else if((180f - borl) < angle && angle < (180f + borl))
            {
                HomeQuestCtrl.TurnBGLeft();
                isFieldChange = false;
            }
        }
    }
}
