/*
 * Stand-in for the Unity engine: objects, components and transforms. A destroyed object equals
 * null and tests false, as in Unity; Instantiate copies a prefab with its children and components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
   public class Object
   {
      public string name = "";
      internal bool destroyed;

      public static bool operator ==(Object a, Object b)
      {
         bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
         if(aNull || bNull) return aNull && bNull;
         return ReferenceEquals(a, b);
      }
      public static bool operator !=(Object a, Object b) { return !(a == b); }
      public static implicit operator bool(Object o) { return o != null; }
      public override bool Equals(object o) { return ReferenceEquals(this, o); }
      public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
      public override string ToString() { return name; }

      /// <summary>Takes effect at the end of the frame.</summary>
      public static void Destroy(Object o)
      {
         if(o) Engine.toDestroy.Add(o);
      }
      public static void DontDestroyOnLoad(Object o)
      {
         GameObject go = o as GameObject ?? (o as Component)?.gameObject;
         if(go) go.transform.Root().gameObject.keep = true;
      }

      public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
      {
         GameObject source = original as GameObject ?? ((Component)original).gameObject;
         Dictionary<object, object> map = new Dictionary<object, object>();
         GameObject copy = Copy(source, null, map);
         // Fields that point into the copied hierarchy point at the copies, as in Unity.
         foreach(object o in map.Values)
            if(o is Component && !(o is Transform))
               foreach(FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
               {
                  object v = f.GetValue(o);
                  if(v != null && map.ContainsKey(v) && f.DeclaringType != typeof(Component)) f.SetValue(o, map[v]);
               }
         copy.transform.position = position;
         copy.transform.rotation = rotation;
         foreach(object o in map.Values)
            if(o is GameObject) Engine.AddToScene((GameObject)o);
         return original is GameObject ? copy : map[original] as Object;
      }

      static GameObject Copy(GameObject source, Transform parent, Dictionary<object, object> map)
      {
         // Copies keep the source's name unchanged, unlike Unity, which appends (Clone) to the
         // name of the instantiated root.
         GameObject go = new GameObject(source.name, false);
         go.tag = source.tag;
         map[source] = go;
         map[source.transform] = go.transform;
         go.transform.localPosition = source.transform.localPosition;
         go.transform.localRotation = source.transform.localRotation;
         go.transform.SetParent(parent);
         foreach(Component c in source.components)
         {
            if(c is Transform) continue;
            Component clone = c.Clone();
            clone.gameObject = go;
            if(clone is Behaviour) ((Behaviour)clone).started = false;
            go.components.Add(clone);
            map[c] = clone;
         }
         foreach(Transform child in source.transform.children.ToArray())
            Copy(child.gameObject, go.transform, map);
         return go;
      }
   }

   public class GameObject : Object
   {
      public string tag = "Untagged";
      internal bool keep, inScene;
      internal List<Component> components = new List<Component>();
      public Transform transform;
      public GameObject gameObject { get { return this; } }

      public GameObject(string name) : this(name, true) { }
      public GameObject() : this("New Game Object") { }
      internal GameObject(string name, bool addToScene)
      {
         this.name = name;
         transform = new Transform();
         transform.gameObject = this;
         components.Add(transform);
         if(addToScene) Engine.AddToScene(this);
      }

      public T AddComponent<T>() where T : Component, new()
      {
         T c = new T();
         c.gameObject = this;
         components.Add(c);
         c.Awake();
         return c;
      }
      public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
      public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
      public Renderer renderer { get { return GetComponent<Renderer>(); } }

      public static GameObject Find(string name) { return Engine.scene.FirstOrDefault(g => g && g.name == name); }
      public static GameObject FindWithTag(string tag) { return Engine.scene.FirstOrDefault(g => g && g.tag == tag); }
      public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.scene.Where(g => g && g.tag == tag).ToArray(); }

      internal void SendMessage(string method, params object[] args)
      {
         foreach(MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
            b.Invoke(method, args);
      }
   }

   public class Component : Object
   {
      public GameObject gameObject;
      public Transform transform { get { return gameObject.transform; } }
      public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
      public NetworkView networkView { get { return gameObject.networkView; } }
      public Renderer renderer { get { return GetComponent<Renderer>(); } }
      public AudioSource audio { get { return GetComponent<AudioSource>(); } }
      public GUIText guiText { get { return GetComponent<GUIText>(); } }
      public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
      internal virtual void Awake() { }
      internal virtual Component Clone() { return (Component)MemberwiseClone(); }
   }

   public class Transform : Component
   {
      public Vector3 localPosition;
      public Quaternion localRotation = Quaternion.identity;
      public Transform parent;
      internal List<Transform> children = new List<Transform>();

      public Vector3 position
      {
         // World position combines only the parents' rotations and offsets, because this Transform
         // has no scale, unlike Unity, whose world position also applies the parents' scale.
         get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
         set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
      }
      public Quaternion rotation
      {
         get { return parent == null ? localRotation : parent.rotation * localRotation; }
         set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
      }
      public Vector3 forward { get { return rotation * Vector3.forward; } }
      public int childCount { get { return children.Count; } }
      public Transform GetChild(int i) { return children[i]; }

      /// <summary>
      /// The local position and rotation are kept, so the world pose moves with the new parent,
      /// unlike Unity, whose SetParent(Transform) keeps the world position by default.
      /// </summary>
      public void SetParent(Transform p)
      {
         if(parent != null) parent.children.Remove(this);
         parent = p;
         if(p != null) p.children.Add(this);
      }
      internal Transform Root() { return parent == null ? this : parent.Root(); }
      public Transform FindChild(string n) { return children.FirstOrDefault(c => c.gameObject.name == n); }
      public void Translate(Vector3 v) { position += rotation * v; }
      public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
   }

   public class Behaviour : Component
   {
      public bool enabled = true;
      internal bool started;
   }

   public class MonoBehaviour : Behaviour
   {
      // Each with the frame it started in: it resumes from the next frame on.
      internal List<KeyValuePair<IEnumerator, int>> coroutines = new List<KeyValuePair<IEnumerator, int>>();

      public static void print(object message) { Debug.Log(message); }

      public void StartCoroutine(IEnumerator routine)
      {
         if(Engine.Step(routine)) coroutines.Add(new KeyValuePair<IEnumerator, int>(routine, Time.frameCount));
      }

      internal override Component Clone()
      {
         MonoBehaviour c = (MonoBehaviour)base.Clone();
         c.coroutines = new List<KeyValuePair<IEnumerator, int>>();
         return c;
      }

      /// <summary>Calls a method by name, private ones included; an IEnumerator result runs as a coroutine.</summary>
      internal bool Invoke(string method, object[] args)
      {
         MethodInfo m = Engine.FindMethod(GetType(), method, args.Length);
         if(m == null) return false;
         object result = m.Invoke(this, m.GetParameters().Length == 0 ? null : args);
         if(result is IEnumerator) StartCoroutine((IEnumerator)result);
         return true;
      }
   }

   [AttributeUsage(AttributeTargets.Method)] public class RPC : Attribute { }
   [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
   [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
   /// <summary>
   /// The required type is ignored, and AddComponent adds nothing for it, unlike Unity, which adds
   /// the required component along with the one that asks for it.
   /// </summary>
   [AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }

   public class Texture : Object
   {
      public Texture(string name) { this.name = name; }
   }
   public class Texture2D : Texture
   {
      public Texture2D(string name) : base(name) { }
   }

   public class Material : Object
   {
      public Color color = Color.white;
      public Texture mainTexture;
   }

   public class Renderer : Component
   {
      public Material material = new Material();
      internal override Component Clone()
      {
         Renderer r = (Renderer)base.Clone();
         r.material = new Material { color = material.color, mainTexture = material.mainTexture };
         return r;
      }
   }

   public class TextMesh : Component { public string text = ""; }
   public class GUIText : Behaviour { public string text = ""; }
   public class GUITexture : Behaviour
   {
      public Texture texture;
      public Rect pixelInset;
   }

   public class AudioListener : Behaviour { }
   public class AudioSource : Behaviour
   {
      float vol = 1;
      public bool isPlaying { get; private set; }
      public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
      /// <summary>
      /// Play only sets isPlaying, and nothing clears it again except Pause, unlike Unity, which
      /// plays a clip and reports false once it ends.
      /// </summary>
      public void Play() { isPlaying = true; }
      public void Pause() { isPlaying = false; }
   }

   /// <summary>A top-down orthographic camera: it looks straight down the y axis.</summary>
   public class Camera : Behaviour
   {
      public float orthographicSize = 50;
      public static Camera mainCamera
      {
         get { GameObject g = GameObject.FindWithTag("MainCamera"); return g ? g.GetComponent<Camera>() : null; }
      }
      float aspect { get { return (float)Screen.width / Screen.height; } }

      /// <summary>
      /// The camera's rotation is ignored: world x and z map to viewport x and y, and depth is the
      /// height difference, unlike Unity, which projects through the camera's own orientation.
      /// </summary>
      public Vector3 WorldToViewportPoint(Vector3 p)
      {
         Vector3 c = transform.position;
         return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.z - c.z) / (2 * orthographicSize) + 0.5f, c.y - p.y);
      }
      public Vector3 ScreenToWorldPoint(Vector3 s)
      {
         Vector3 c = transform.position;
         return new Vector3(c.x + (s.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, c.y - s.z,
                            c.z + (s.y / Screen.height - 0.5f) * 2 * orthographicSize);
      }
   }
}
