/*
 * Tells GUI scripts when the screen changes size. Init notes the current size, scripts register a
 * callback once, and Update, run at the top of OnGUI, calls every callback when the width or
 * height differs from the size last seen.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Utilities
{
   static int lastWidth;
   static int lastHeight;
   static List<System.Action> callbacks = new List<System.Action>();
   
   public static void Init()
   {
      lastWidth = Screen.width;
      lastHeight = Screen.height;
      // Callbacks of scripts destroyed with an earlier level are dropped here.
      callbacks.RemoveAll(callback => callback.Target is Object owner && !owner);
   }
   
   public static void AddScreenSizeChangeCallback(System.Action callback)
   {
      if(!callbacks.Contains(callback))
         callbacks.Add(callback);
   }
   
   public static void Update()
   {
      if(Screen.width == lastWidth && Screen.height == lastHeight)
         return;
      
      lastWidth = Screen.width;
      lastHeight = Screen.height;
      // A copy, so a callback may register another without breaking the loop.
      foreach(System.Action callback in callbacks.ToArray())
         callback();
   }
}
