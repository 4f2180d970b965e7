/*
 * Turns swipe gestures into left or right notifications for a ProfilePage. The handler is
 * subscribed in Start and removed in OnDestroy. Each swipe is rescaled to a 720 by 1280 reference.
 * It counts only if it is longer than the threshold, and its angle then picks the direction.
 */
using UnityEngine;

public class LeaderViewTouchCtrl : MonoBehaviour {

[Header("スワイプ量")]
    public int CHANGE_SWIPE_THRESHOLD = 100;

    public float CHANGE_SWIPE_RECOGNITION_ANGLEL = 20.0f;
    
    public ProfilePage Notifier;

    bool _onSwiping = false;

    void Start()
    {
        Gesture.onSwipingE += onSwiping;
    }

    void OnDestroy()
    {
        Gesture.onSwipingE -= onSwiping;
    }

    void onSwiping(SwipeInfo swipeInfo)
    {
        //多重実行しないようブロック。
        if (_onSwiping) return;
        _onSwiping = true;

        var startPoint = swipeInfo.startPoint;
        var endPoint = swipeInfo.endPoint;
        
        //画面解像度の差異分の座標補正
        startPoint.x *= (720.0f/Screen.width);
        // Rescaling makes the threshold mean the same swipe length on any screen size; on a 1080
        // wide screen, a 300 px horizontal move becomes 200.
        startPoint.y *= (1280.0f/Screen.height);

        endPoint.x *= (720.0f/Screen.width);
        endPoint.y *= (1280.0f/Screen.height);


        //スワイプの開始点と終了点で、開始点との距離 = pxを計算し、長さが一定以上だったら有効スワイプとみなす。
        var distance = (startPoint - endPoint).magnitude;
            
        if (distance > CHANGE_SWIPE_THRESHOLD)
        {
            var angle = swipeInfo.angle;

            var  towardAngleRange = CHANGE_SWIPE_RECOGNITION_ANGLEL;

            // 右方向スワイプ
            if (0.0f < angle && angle < towardAngleRange || 360 - towardAngleRange < angle && angle < 360)
            {
                Notifier.OnLeaderViewAnimationRight();
            }
            // 左方向スワイプ
            else if (180 - towardAngleRange < angle && angle < 180 + towardAngleRange)
            {
                Notifier.OnLeaderViewAnimationLeft();
            }
        }

        //多重実行を開放
        _onSwiping = false;
    }
}
