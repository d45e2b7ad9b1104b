/*
 * Turns Fire1 and Fire2 releases into single or double click events, at most one per call; Check
 * must run every frame because it reads button-up events.
 */
using UnityEngine;

public class MouseClickCatcher
{
    
    float leftDoubleClickStart;
    
    float rightDoubleClickStart;
    
    float delay = 0.25f;
    
    public MouseClickState Check()
    {
        if(Input.GetButtonUp("Fire1"))
        {
            // A second release within 0.25 s is a double click, e.g. releases at 3.00 and 3.20; a
            // zero timestamp means no click is pending.
            if(Time.time - leftDoubleClickStart < delay)
            {
                leftDoubleClickStart = 0.0f;
                return MouseClickState.DoubleLeftClick;
            }
            leftDoubleClickStart = Time.time;
        }
      
        if(Input.GetButtonUp("Fire2"))
        {
            if(Time.time - rightDoubleClickStart < delay)
            {
                rightDoubleClickStart = 0.0f;
                return MouseClickState.DoubleRightClick;
            }
            rightDoubleClickStart = Time.time;
        }
      
        // A lone click is reported only after the delay, e.g. a release at 3.00 returns LeftClick
        // on the first call after 3.25.
        if(leftDoubleClickStart != 0.0f && Time.time - leftDoubleClickStart > delay)
        {
            leftDoubleClickStart = 0.0f;
            return MouseClickState.LeftClick;
        }
      
        if(rightDoubleClickStart != 0.0f && Time.time - rightDoubleClickStart > delay)
        {
            rightDoubleClickStart = 0.0f;
            return MouseClickState.RightClick;
        }
      
        return MouseClickState.None;
      
    }
}
