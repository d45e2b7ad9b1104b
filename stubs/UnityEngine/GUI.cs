/*
 * Stand-in for the Unity engine: immediate-mode GUI with no pixels. Every control drawn in the
 * frame's repaint pass is recorded (kind, text or a texture's name, rect where one is given). The
 * host clicks a control by its number in that record: the next frame adds a MouseDown and a MouseUp
 * pass with the mouse at the middle of the control's rect, and the control answers as clicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
   public enum EventType { MouseDown, MouseUp, Repaint }
   public enum FocusType { Passive }

   public class Event
   {
      public static Event current = new Event();
      public EventType type = EventType.Repaint;
      public Vector2 mousePosition;
      public EventType GetTypeForControl(int controlID) { return type; }
   }

   public static class GUIUtility
   {
      public static int hotControl;
      public static int GetControlID(int hint, FocusType focus) { return GUI.Add("Control", null, null); }
   }

   public class GUIContent
   {
      public string text;
      public GUIContent(string text) { this.text = text; }
   }

   public class GUIStyle
   {
      public string name = "";
      public float fixedHeight;
      public static GUIStyle none { get { return new GUIStyle { name = "none" }; } }
      public static implicit operator GUIStyle(string name) { return new GUIStyle { name = name }; }
      /// <summary>
      /// The height is 20 unless fixedHeight is set, while Unity measures the content and its
      /// wrapping at the given width.
      /// </summary>
      public float CalcHeight(GUIContent content, float width) { return fixedHeight > 0 ? fixedHeight : 20; }
   }

   public class GUISkin : Object { }

   public class GUILayoutOption { }

   public static class GUI
   {
      /// <summary>One recorded control.</summary>
      public class Control
      {
         public int number;
         public string kind, text;
         public Rect? rect;
         public Color? tint;
         public override string ToString() { return "#" + number + " " + kind + " \"" + text + "\"" + (rect.HasValue ? " " + rect.Value : "") + (tint.HasValue ? " " + tint : ""); }
      }

      public delegate void WindowFunction(int id);

      public static Matrix4x4 matrix = Matrix4x4.identity;
      public static GUISkin skin;
      public static Color color = Color.white, contentColor = Color.white;

      static List<Control> record = new List<Control>();
      static int count, target = -1;
      static bool press, release;
      static Dictionary<int, string> typed = new Dictionary<int, string>();

      /// <summary>The controls of the last frame's repaint pass, in order.</summary>
      public static IList<Control> Recorded { get; private set; } = new List<Control>();

      /// <summary>The host clicks control number n in the next frame: press, release or both.</summary>
      public static void Click(int n, bool down = true, bool up = true) { target = n; press = down; release = up; }
      /// <summary>The host types text into control number n in the next frame.</summary>
      public static void Type(int n, string text) { typed[n] = text; }

      internal static void Passes(MonoBehaviour[] behaviours)
      {
         Control clicked = Recorded.FirstOrDefault(c => c.number == target);
         Vector2 mouse = clicked != null && clicked.rect.HasValue ? clicked.rect.Value.center : Vector2.zero;
         if(press) Pass(behaviours, EventType.MouseDown, mouse);
         if(release) Pass(behaviours, EventType.MouseUp, mouse);
         record = new List<Control>();
         Pass(behaviours, EventType.Repaint, mouse);
         Recorded = record;
         target = -1;
         press = release = false;
         typed.Clear();
      }

      static void Pass(MonoBehaviour[] behaviours, EventType type, Vector2 mouse)
      {
         Event.current = new Event { type = type, mousePosition = mouse };
         count = 0;
         matrix = Matrix4x4.identity;
         skin = null;
         color = contentColor = Color.white;
         foreach(MonoBehaviour b in behaviours)
            if(b) b.Invoke("OnGUI", new object[0]);
      }

      internal static int Add(string kind, string text, Rect? rect)
      {
         int n = count++;
         if(Event.current.type == EventType.Repaint && kind != "Control")
            record.Add(new Control { number = n, kind = kind, text = text, rect = rect, tint = contentColor.Equals(Color.white) ? null : contentColor });
         return n;
      }
      internal static bool Clicked(int n) { return n == target && Event.current.type == EventType.MouseUp; }
      internal static string Typed(int n, string text, int max)
      {
         string t;
         if(!typed.TryGetValue(n, out t)) return text;
         return max > 0 && t.Length > max ? t.Substring(0, max) : t;
      }
      static string Name(Texture t) { return (object)t == null ? "" : t.name; }

      public static void Label(Rect r, string text) { Add("Label", text, r); }
      public static void Label(Rect r, string text, GUIStyle style) { Add("Label", text, r); }
      public static void Box(Rect r, string text, GUIStyle style) { Add("Box", text, r); }
      public static void DrawTexture(Rect r, Texture t) { Add("Image", Name(t), r); }
      /// <summary>
      /// Gives true only on the MouseUp pass for the control number the host clicked, with no test
      /// of the mouse against the rect. Unity returns true when the mouse is released over the
      /// button.
      /// </summary>
      public static bool Button(Rect r, string text) { return Clicked(Add("Button", text, r)); }
      public static bool Button(Rect r, string text, GUIStyle style) { return Clicked(Add("Button", text, r)); }
      public static bool Button(Rect r, Texture t, GUIStyle style) { return Clicked(Add("Button", Name(t), r)); }
      public static string TextField(Rect r, string text) { return TextField(r, text, 0); }
      public static string TextField(Rect r, string text, int max) { return Typed(Add("TextField", text, r), text, max); }

      public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount, GUIStyle style)
      {
         int rows = (texts.Length + xCount - 1) / xCount;
         float w = r.width / xCount, h = r.height / rows;
         for(int i = 0; i < texts.Length; i++)
            if(Clicked(Add("SelectionGrid", texts[i], new Rect(r.x + (i % xCount) * w, r.y + (i / xCount) * h, w, h))))
               selected = i;
         return selected;
      }

      /// <summary>
      /// The window function runs in place during this call, and the rect comes back exactly as
      /// given, so a window never moves; Unity calls window functions after OnGUI.
      /// </summary>
      public static Rect Window(int id, Rect r, WindowFunction func, string title)
      {
         Add("Window", title, r);
         func(id);
         return r;
      }

      /// <summary>
      /// Groups and scroll views do nothing here. Rects inside a group are recorded as given rather
      /// than offset by the group's position as in Unity, and the scroll position comes back
      /// unchanged.
      /// </summary>
      public static void BeginGroup(Rect r) { }
      public static void BeginGroup(Rect r, GUIStyle style) { }
      public static void BeginGroup(Rect r, Texture background) { }
      public static void EndGroup() { }
      public static Vector2 BeginScrollView(Rect r, Vector2 pos, Rect view) { return pos; }
      public static void EndScrollView() { }
   }

   public static class GUILayout
   {
      /// <summary>
      /// Layout options and groups are ignored. GUILayout controls are recorded with no rect, so a
      /// click on one leaves the mouse at zero.
      /// </summary>
      public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
      public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
      public static void BeginHorizontal() { }
      public static void EndHorizontal() { }
      public static void BeginVertical() { }
      public static void EndVertical() { }
      public static void Space(float pixels) { }
      public static void FlexibleSpace() { }
      public static Vector2 BeginScrollView(Vector2 pos) { return pos; }
      public static void EndScrollView() { }
      public static void Label(string text) { GUI.Add("Label", text, null); }
      public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(GUI.Add("Button", text, null)); }
      public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(text); }
      public static string TextField(string text, params GUILayoutOption[] options) { return TextField(text, 0, options); }
      public static string TextField(string text, int max, params GUILayoutOption[] options) { return GUI.Typed(GUI.Add("TextField", text, null), text, max); }
      public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
      {
         return GUI.Clicked(GUI.Add("Toggle", text + (value ? " [x]" : " [ ]"), null)) ? !value : value;
      }
   }
}
