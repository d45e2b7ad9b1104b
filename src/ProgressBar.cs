/*
 * Inspector-editable settings for one HUD bar, plus fill rectangle and last value kept between
 * draws.
 */
using UnityEngine;

[System.Serializable]
public class ProgressBar
{
   public Rect position;
   public string text;
   public bool fade = true;
   public Texture2D fillTexture;
   public Color fillColor;
   public ProgressBarBehaviour behaviour;
   
   Rect fillRect;
   float lastValue;
   
       /// <summary>
       /// Draws the bar at position in barStyle, filled by value (clamped to 0..1) in the direction
       /// behaviour names, with text on top in labelStyle. With fade on, the fill eases toward the
       /// value over a few frames instead of jumping.
       /// </summary>
   public void Draw(float value, GUIStyle barStyle, GUIStyle labelStyle)
   {
      value = Mathf.Clamp01(value);
      // At 10 per second, a jump from full to empty is mostly made up within a quarter second.
      lastValue = fade ? Mathf.Lerp(lastValue, value, Time.deltaTime * 10) : value;
      
      float width = position.width;
      float height = position.height;
      switch(behaviour)
      {
         case ProgressBarBehaviour.RightToLeft:
            fillRect = new Rect(width * (1 - lastValue), 0, width * lastValue, height);
            break;
         case ProgressBarBehaviour.BottomToTop:
            fillRect = new Rect(0, height * (1 - lastValue), width, height * lastValue);
            break;
         case ProgressBarBehaviour.TopToBottom:
            fillRect = new Rect(0, 0, width, height * lastValue);
            break;
         default:
            fillRect = new Rect(0, 0, width * lastValue, height);
            break;
      }
      
      GUI.BeginGroup(position, barStyle);
         Color oldColor = GUI.color;
         GUI.color = fillColor;
         GUI.DrawTexture(fillRect, fillTexture);
         GUI.color = oldColor;
         GUI.Label(new Rect(0, 0, width, height), text, labelStyle);
      GUI.EndGroup();
   }
}
