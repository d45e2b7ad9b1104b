/*
 * Lets the player pick a screen resolution in the web player, then loads the next scene; on other
 * platforms it loads the next scene at once. The chosen index is kept in PlayerPrefs and restored
 * on the next start.
 */
using UnityEngine;

public class ResolutionDialog : MonoBehaviour
{
   public Vector2 windowPositionNormalized; 
   
   
   public Vector2 windowSize;
   public GUISkin skin;
   
   Vector2 scrollPosition;
   
   int selected;
   float value;
   Resolution[] resolutions;
   
   bool draw;
   
   
   void Start()
   {
      resolutions = Screen.resolutions;
      // -1 marks no saved choice, which falls back to the last entry of Screen.resolutions, as does
      // an index saved on a display with more resolutions than this one.
      selected = PlayerPrefs.GetInt("SelectedResolution", -1);
      if(selected == -1 || selected >= resolutions.Length)
         selected = resolutions.Length - 1;
      
      // if not playing in the web player
      if(Application.platform != RuntimePlatform.OSXWebPlayer &&
         Application.platform != RuntimePlatform.WindowsWebPlayer)
         Application.LoadLevel(Application.loadedLevel + 1); // load level
      else
         draw = true;
         
      // Scrolls the list to its end, where the default last entry sits.
      scrollPosition.y = Mathf.Infinity;
   }
   
   void OnGUI()
   {
      if(draw)
      {
         GUI.skin = skin;
         // Centers the window on a normalized point, e.g. 0.5, 0.5 with a 400 by 300 window on a
         // 1000 by 800 screen puts its corner at 300, 250.
         Rect boxRect = new Rect(Screen.width * windowPositionNormalized.x - windowSize.x * 0.5f,
                                 Screen.height * windowPositionNormalized.y - windowSize.y * 0.5f,
                                 windowSize.x,
                                 windowSize.y);
         GUI.Window(1, boxRect, ResolutionWindow, "Select resolution");
      }
      
   }
   
   void ResolutionWindow(int id)
   {   
      GUILayout.Space(20);
      
      scrollPosition = GUILayout.BeginScrollView(scrollPosition);      
                           
      for(int i = 0; i < resolutions.Length; i++)
      {
         bool checkbox = false;       
         if(selected == i)
            checkbox = true;
               
         // The toggles work as radio buttons: only the selected row is drawn checked, and clicking
         // it again returns false but leaves selected unchanged.
         checkbox = GUILayout.Toggle(checkbox, resolutions[i].width.ToString() + " x " + resolutions[i].height.ToString()); 
               
         if(checkbox)
            selected = i;
      }
      GUILayout.EndScrollView();
      
      GUILayout.Space(20);
      GUILayout.FlexibleSpace();
      
      if(GUILayout.Button("Play in Full screen", GUILayout.Height(45)))
      {
         // Saved before switching so the same index is preselected next time.
         PlayerPrefs.SetInt("SelectedResolution", selected);
         Screen.SetResolution(resolutions[selected].width,
                              resolutions[selected].height,
                              true,
                              resolutions[selected].refreshRate);
         Application.LoadLevel(Application.loadedLevel + 1);
      }
      GUILayout.Space(20);
      if(GUILayout.Button("Play in Pop up", GUILayout.Height(45)))
      {
         PlayerPrefs.SetInt("SelectedResolution", selected);
         Application.LoadLevel(Application.loadedLevel + 1);
      }
   }
}
