/*
 * The host example: does what Unity's player would. It builds the levels, runs the frame loop and
 * reads a player's commands, one a line, from standard input until `quit` or the input's end.
 * Start: dotnet run --project example [-- master] [webplayer]
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
   public static void Main(string[] args)
   {
      CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
      Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
      if(args.Contains("webplayer"))
         Application.platform = RuntimePlatform.WindowsWebPlayer;
      Scenes.Register(args.Contains("master"));
      Engine.Start();
      // The first frame starts level 0, which goes on to the main menu; the second draws it.
      Engine.Frame();
      Engine.Frame();
      string line;
      // The prompt tells a player or a script that the last command is done.
      Console.Write("> ");
      while((line = Console.ReadLine()) != null && line.Trim() != "quit")
      {
         Run(line.Trim());
         Console.Write("> ");
      }
      Network.Disconnect();
   }

   static void Run(string line)
   {
      string[] words = line.Split(new[] { ' ' }, 2);
      string rest = words.Length > 1 ? words[1] : "";
      switch(words[0])
      {
         case "wait":
            for(float t = 0; t < float.Parse(rest) - 1e-4f; t += Time.deltaTime)
            {
               Engine.Frame();
               Thread.Sleep((int)(Time.deltaTime * 1000));
            }
            return;
         case "click":
         case "press":
         case "release":
            int n = Find(rest);
            if(n >= 0) GUI.Click(n, words[0] != "release", words[0] != "press");
            else if(!Engine.MouseDown(rest)) Console.WriteLine("No control or object " + rest);
            break;
         case "type":
            string[] field = rest.Split(new[] { ' ' }, 2);
            GUI.Type(Find(field[0]), field.Length > 1 ? field[1] : "");
            break;
         case "down":
            Input.Hold(rest);
            break;
         case "up":
            Input.Let(rest);
            break;
         case "mouse":
            string[] xy = rest.Split(' ');
            Input.mousePosition = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0);
            return;
         case "show":
            foreach(GUI.Control c in GUI.Recorded) Console.WriteLine(c);
            return;
         case "objects":
            foreach(GameObject g in Engine.Objects) Console.WriteLine(Describe(g));
            return;
         case "":
            return;
         default:
            Console.WriteLine("Unknown command " + words[0]);
            return;
      }
      Engine.Frame();
   }

   // A control by "#N", or the first whose text is the given one; -1 where none is.
   static int Find(string control)
   {
      int n;
      if(control.StartsWith("#") && int.TryParse(control.Substring(1), out n)) return n;
      GUI.Control found = GUI.Recorded.FirstOrDefault(c => c.text == control);
      return found == null ? -1 : found.number;
   }

   static string Describe(GameObject g)
   {
      string s = g.name + " [" + g.tag + "] at " + g.transform.position + " facing " + ((Mathf.Atan2(g.transform.forward.x, g.transform.forward.z) * Mathf.Rad2Deg + 360) % 360).ToString("f0");
      if(g.renderer) s += " color " + g.renderer.material.color;
      if(g.GetComponent<TextMesh>()) s += " text \"" + g.GetComponent<TextMesh>().text + "\"";
      if(g.GetComponent<GUIText>()) s += " text \"" + g.GetComponent<GUIText>().text + "\"";
      if(g.GetComponent<GUITexture>()) s += " inset " + g.GetComponent<GUITexture>().pixelInset;
      AudioSource audio = g.GetComponent<AudioSource>();
      if(audio) s += (audio.isPlaying ? " playing" : " paused") + " volume " + audio.volume.ToString("f2");
      if(g.GetComponent<AudioListener>()) s += " listener " + (g.GetComponent<AudioListener>().enabled ? "on" : "off");
      foreach(Transform child in Enumerable.Range(0, g.transform.childCount).Select(i => g.transform.GetChild(i)))
         if(child.renderer) s += " " + child.gameObject.name + " " + child.renderer.material.color + (child.renderer.material.mainTexture ? " " + child.renderer.material.mainTexture.name : "");
      return s;
   }
}
