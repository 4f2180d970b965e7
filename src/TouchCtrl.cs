/*
 * Reports one pointer's start, move and end through three callbacks. It reads the first touch when
 * any exist and the left mouse button otherwise. beforePos keeps the last reported position, so an
 * end without a fresh position still reports where the pointer was.
 */
using UnityEngine;
using System;

public class TouchCtrl : MonoBehaviour
{
    /// <summary>
    /// Default no-op handlers let Update invoke the callbacks without null checks.
    /// </summary>
    public Action<Vector2> OnTouchStart = (a) => { };
    public Action<Vector2> OnTouchMove = (a) => { };
    public Action<Vector2> OnTouchEnd = (a) => { };

    bool isTouchStart;
    Vector2 beforePos;

    void Start()
    {
    }

    void Update()
    {
        if(Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            // isTouchStart filters the phases, so moves and ends are reported only after a start
            // has been seen.
            if(touch.phase == TouchPhase.Began && !isTouchStart)
            {
                isTouchStart = true;
                OnTouchStart(touch.position);
                beforePos = touch.position;
            }
            else if(touch.phase == TouchPhase.Moved && isTouchStart)
            {
                OnTouchMove(touch.position);
                beforePos = touch.position;
            }
            else if(touch.phase == TouchPhase.Stationary)
            {
            }
            else if(touch.phase == TouchPhase.Ended && isTouchStart)
            {
                isTouchStart = false;
                OnTouchEnd(touch.position);
            }
            else if(touch.phase == TouchPhase.Canceled && isTouchStart)
            {
                isTouchStart = false;
                OnTouchEnd(beforePos);
            }
        }
        else if(Input.touchCount == 0)
        {
            if(Input.GetMouseButtonDown(0))
            {
                isTouchStart = true;
                OnTouchStart(Input.mousePosition);
                beforePos = Input.mousePosition;
            }            
            else if(Input.GetMouseButtonUp(0))
            {
                isTouchStart = false;
                OnTouchEnd(Input.mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                OnTouchMove(Input.mousePosition);
                beforePos = Input.mousePosition;
            }
            else if(isTouchStart)
            {
                isTouchStart = false;
                OnTouchEnd(beforePos);
            }
        }
    }
}
