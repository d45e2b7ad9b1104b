/*
 * The chat box on NetworkPrefab. Chat messages and kill notices arrive as RPCs and join a short
 * list of which the latest lines are shown at the top left. Tab opens a text field; Return sends
 * "name: text" to every peer and closes it. Keys are read in Update, the box is drawn in OnGUI.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetworkChat : MonoBehaviour
{
   public string[] killingVerbs; // e.g. "sank", picked at random by the server for each kill
   
   List<string> lines = new List<string>();
   int shownLines = 6;
   bool typing;
   string message = "";
   
   [RPC]
   public void BroadCastChatMessage(string text)
   {
      AddLine(text);
   }
   
   [RPC]
   void BroadCastKill(string victim, string killer, int verbIndex)
   {
      AddLine(killer + " " + killingVerbs[verbIndex] + " " + victim);
   }
   
   void AddLine(string line)
   {
      lines.Add(line);
      if(lines.Count > shownLines)
         lines.RemoveAt(0);
   }
   
   void Update()
   {
      if(!typing && Input.GetKeyDown(KeyCode.Tab))
      {
         typing = true;
      }
      else if(typing && Input.GetKeyDown(KeyCode.Return))
      {
         if(message != "")
         {
            string line = UserOptions.playerName + ": " + message;
            // Offline (still in a menu) the line only shows here.
            if(Network.isServer || Network.isClient)
               networkView.RPC("BroadCastChatMessage", RPCMode.All, line);
            else
               BroadCastChatMessage(line);
         }
         message = "";
         typing = false;
      }
   }
   
   void OnGUI()
   {
      // Unscaled screen pixels, whatever matrix the HUD left behind.
      GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
      
      for(int i = 0; i < lines.Count; i++)
         GUI.Label(new Rect(10, 10 + 20 * i, 500, 20), lines[i]);
      
      if(typing)
         message = GUI.TextField(new Rect(10, 10 + 20 * shownLines, 300, 22), message, 60);
   }
}
