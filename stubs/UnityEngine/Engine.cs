/*
 * Stand-in for the Unity engine: the player loop that the host calls once a frame, levels,
 * messages by name, and the engine's static services (Time, Application, Input, Screen,
 * PlayerPrefs, Debug).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
   /// <summary>The host's side of the engine: levels, the frame loop and the player's input.</summary>
   public static class Engine
   {
      internal static List<GameObject> scene = new List<GameObject>();
      internal static List<Object> toDestroy = new List<Object>();
      static List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
      static int pendingLevel = -1;
      internal static int sceneViewIds;

      /// <summary>Registers the builder of the next level index.</summary>
      public static void AddLevel(string name, Action build) { levels.Add(new KeyValuePair<string, Action>(name, build)); }

      /// <summary>Loads level 0 at once.</summary>
      public static void Start() { Load(0); }

      /// <summary>A GameObject kept out of the scene, for Instantiate to copy.</summary>
      public static GameObject Prefab(string name) { return new GameObject(name, false); }

      public static IEnumerable<GameObject> Objects { get { return scene.Where(g => g).ToArray(); } }

      internal static void AddToScene(GameObject g)
      {
         g.inScene = true;
         scene.Add(g);
      }

      internal static void RequestLevel(int index)
      {
         if(index < 0 || index >= levels.Count) Debug.LogError("Level " + index + " is not in the build");
         else pendingLevel = index;
      }
      internal static int LevelIndex(string name) { return levels.FindIndex(l => l.Key == name); }

      static void Load(int index)
      {
         foreach(GameObject g in scene.ToArray())
            if(g && !g.transform.Root().gameObject.keep) Kill(g);
         scene.RemoveAll(g => !g);
         Application.loadedLevel = index;
         sceneViewIds = index * 1000;
         levels[index].Value();
      }

      static void Kill(Object o)
      {
         GameObject g = o as GameObject;
         if(g == null)
         {
            Component c = (Component)o;
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            return;
         }
         g.destroyed = true;
         foreach(Component c in g.components) c.destroyed = true;
         foreach(Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
         g.transform.SetParent(null);
      }

      /// <summary>Runs one frame: network messages, Start and Update, coroutines, OnGUI, destruction, level loads.</summary>
      public static void Frame()
      {
         // Time moves by a fixed 0.02 seconds a frame here, unlike Unity, where deltaTime is the
         // measured length of the last frame.
         Time.time += Time.deltaTime;
         Time.frameCount++;
         Network.Poll();
         MonoBehaviour[] live = Behaviours();
         foreach(MonoBehaviour b in live)
            if(!b.started && b) { b.started = true; b.Invoke("Start", new object[0]); }
         foreach(MonoBehaviour b in live) if(b && b.enabled) b.Invoke("Update", new object[0]);
         foreach(MonoBehaviour b in live) if(b && b.enabled) b.Invoke("LateUpdate", new object[0]);
         // Coroutines step after LateUpdate here, while Unity resumes those that yield null
         // between Update and LateUpdate.
         foreach(MonoBehaviour b in Behaviours())
            foreach(KeyValuePair<IEnumerator, int> c in b.coroutines.ToArray())
               if(b && c.Value < Time.frameCount && !Step(c.Key)) b.coroutines.Remove(c);
         GUI.Passes(Behaviours().Where(b => b.started && b.enabled).ToArray());
         foreach(Object o in toDestroy.ToArray()) if(o) Kill(o);
         toDestroy.Clear();
         scene.RemoveAll(g => !g);
         if(pendingLevel >= 0) { int l = pendingLevel; pendingLevel = -1; Load(l); }
         Input.EndFrame();
      }

      static MonoBehaviour[] Behaviours()
      {
         return scene.Where(g => g).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
      }

      /// <summary>Moves a coroutine on unless it waits for a WWW; false once it has ended.</summary>
      internal static bool Step(IEnumerator c)
      {
         // Only an unfinished WWW holds a coroutine back, unlike Unity: any other yielded value,
         // WaitForSeconds included, resumes it on the next frame.
         WWW w = c.Current as WWW;
         if(w != null && !w.isDone) return true;
         return c.MoveNext();
      }

      /// <summary>Sends a message by name to every MonoBehaviour in the scene.</summary>
      public static void Broadcast(string method, params object[] args)
      {
         foreach(GameObject g in scene.ToArray()) if(g) g.SendMessage(method, args);
      }

      /// <summary>The host clicks an object: it gets OnMouseDown.</summary>
      public static bool MouseDown(string objectName)
      {
         GameObject g = GameObject.Find(objectName);
         if(g) g.SendMessage("OnMouseDown");
         return g;
      }

      static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
      internal static MethodInfo FindMethod(Type type, string name, int argc)
      {
         string key = type.FullName + "." + name + "/" + argc;
         MethodInfo m;
         if(!methods.TryGetValue(key, out m))
         {
            for(Type t = type; t != null && m == null; t = t.BaseType)
               m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && (x.GetParameters().Length == argc || x.GetParameters().Length == 0))
                    .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            methods[key] = m;
         }
         return m;
      }
   }

   public static class Time
   {
      public static float time;
      public static float deltaTime = 0.02f;
      public static int frameCount;
   }

   public enum RuntimePlatform { LinuxPlayer, OSXWebPlayer, WindowsWebPlayer }

   public static class Application
   {
      public static int loadedLevel;
      public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
      public static int targetFrameRate = -1;
      public static void LoadLevel(string name) { Engine.RequestLevel(Engine.LevelIndex(name)); }
      public static void LoadLevel(int index) { Engine.RequestLevel(index); }
      /// <summary>No browser here: prints the address.</summary>
      public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
   }

   public enum KeyCode { Tab, Return }

   public static class Input
   {
      static HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>(), released = new HashSet<string>();
      public static Vector3 mousePosition;

      /// <summary>The host holds a button or key down.</summary>
      public static void Hold(string name) { if(held.Add(name)) pressed.Add(name); }
      /// <summary>The host lets a button or key go.</summary>
      public static void Let(string name) { if(held.Remove(name)) released.Add(name); }
      internal static void EndFrame() { pressed.Clear(); released.Clear(); }

      public static bool GetButton(string name) { return held.Contains(name); }
      public static bool GetButtonUp(string name) { return released.Contains(name); }
      public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key.ToString()); }
   }

   public struct Resolution
   {
      public int width, height, refreshRate;
   }

   public static class Screen
   {
      public static int width = 1024, height = 768;
      public static Resolution[] resolutions
      {
         get
         {
            // A fixed list of four sizes at 60 Hz, where Unity lists the modes the display
            // reports.
            int[,] sizes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1920, 1080 } };
            Resolution[] r = new Resolution[sizes.GetLength(0)];
            for(int i = 0; i < r.Length; i++) r[i] = new Resolution { width = sizes[i, 0], height = sizes[i, 1], refreshRate = 60 };
            return r;
         }
      }
      /// <summary>
      /// Only width and height change, and at once. Fullscreen and refreshRate are ignored, while
      /// Unity switches the mode when the frame ends.
      /// </summary>
      public static void SetResolution(int w, int h, bool full, int refreshRate)
      {
         width = w;
         height = h;
      }
   }

   /// <summary>Kept in a file (one key, tab, value a line) so that values survive a restart.</summary>
   public static class PlayerPrefs
   {
      public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";
      static Dictionary<string, string> values;
      static string loadedFrom;

      static Dictionary<string, string> Values()
      {
         if(values == null || loadedFrom != path)
         {
            values = new Dictionary<string, string>();
            loadedFrom = path;
            if(File.Exists(path))
               foreach(string line in File.ReadAllLines(path))
               {
                  int tab = line.IndexOf('\t');
                  if(tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
               }
         }
         return values;
      }
      static void Set(string key, string value)
      {
         Values()[key] = value;
         // Every set rewrites the whole file, while Unity writes to disk on PlayerPrefs.Save or
         // when the application quits.
         File.WriteAllLines(path, values.Select(kv => kv.Key + "\t" + kv.Value));
      }

      public static int GetInt(string key, int defaultValue)
      {
         string v;
         int i;
         return Values().TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
      }
      public static int GetInt(string key) { return GetInt(key, 0); }
      public static string GetString(string key, string defaultValue)
      {
         string v;
         return Values().TryGetValue(key, out v) ? v : defaultValue;
      }
      public static string GetString(string key) { return GetString(key, ""); }
      public static void SetInt(string key, int value) { Set(key, value.ToString()); }
      /// <summary>
      /// Newlines and tabs become spaces to keep the value on one line of the file; Unity stores
      /// the string as given.
      /// </summary>
      public static void SetString(string key, string value) { Set(key, value.Replace("\n", " ").Replace("\t", " ")); }
   }

   public static class Debug
   {
      public static void Log(object message) { Console.WriteLine(message); }
      public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
      public static void LogError(object message) { Console.WriteLine("Error: " + message); }
   }
}
