/*
 * Counts frames in Update and, every half second of game time, turns the count into frames per
 * second; GetFPS returns the latest figure.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
   float interval = 0.5f;
   float intervalStart;
   int frames;
   float fps;
   
   void Update()
   {
      frames++;
      float elapsed = Time.time - intervalStart;
      if(elapsed >= interval)
      {
         fps = frames / elapsed;
         frames = 0;
         intervalStart = Time.time;
      }
   }
   
   public float GetFPS()
   {
      return fps;
   }
}
