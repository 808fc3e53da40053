// Stands in for the Unity engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform). Player.cs does the engine's work on these objects.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  public class Object
  {
    private string ownName;
    internal bool destroyed;

    public virtual string name
    {
      get => ownName;
      set => ownName = value;
    }

    /// <summary>
    /// Destroys at once and sends OnDestroy right away; Unity destroys at the end of the current
    /// frame.
    /// </summary>
    public static void Destroy(Object obj) => Player.Destroy(obj);

    public static void DontDestroyOnLoad(Object obj)
    {
      // In Unity the object moves to a special DontDestroyOnLoad scene; in this stub its scene
      // becomes null, so no unload matches it.
      GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
      go.scene = null;
    }

    public static T FindObjectOfType<T>() where T : Object
    {
      return FindObjectsOfType<T>().FirstOrDefault();
    }

    /// <summary>
    /// Searches components only, so asking for GameObject finds nothing, unlike Unity.
    /// </summary>
    public static T[] FindObjectsOfType<T>() where T : Object
    {
      return Player.Live<T>().ToArray();
    }

    // A destroyed object compares equal to null, as in Unity.
    public static bool operator ==(Object a, Object b)
    {
      return Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
    }

    public static bool operator !=(Object a, Object b)
    {
      return !(a == b);
    }

    private static bool Alive(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;

    public override bool Equals(object other) => base.Equals(other);

    public override int GetHashCode() => base.GetHashCode();

    public override string ToString() => name;
  }

  public sealed class GameObject : Object
  {
    internal readonly List<Component> components = new List<Component>();
    internal SceneManagement.Scene scene;
    internal bool active = true;

    public GameObject(string name)
    {
      this.name = name;
      scene = Player.NewObjectScene();
      Player.objects.Add(this);
      transform = new Transform();
      Player.AddComponent(this, transform);
    }

    public Transform transform { get; }

    public GameObject gameObject => this;

    public string tag { get; set; } = "Untagged";

    public bool activeSelf => active;

    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) => Player.SetActive(this, value);

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new() => Player.AddComponent(this, new T());

    public bool CompareTag(string tag) => this.tag == tag;

    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

    public static GameObject[] FindGameObjectsWithTag(string tag) => Player.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
  }

  public class Component : Object
  {
    internal bool awoken, started;

    public GameObject gameObject { get; internal set; }

    public Transform transform => gameObject.transform;

    public override string name
    {
      get => gameObject.name;
      set => gameObject.name = value;
    }

    public T GetComponent<T>() => gameObject.GetComponent<T>();
  }

  public class Behaviour : Component
  {
    /// <summary>
    /// A plain property in this stub: toggling it sends no OnEnable or OnDisable, as Unity would.
    /// </summary>
    public bool enabled { get; set; } = true;
  }

  public class MonoBehaviour : Behaviour
  {
    public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);

    public void StopCoroutine(IEnumerator routine) => Player.coroutines.Where(c => c.routine == routine).ToList().ForEach(Player.Stop);

    public void StopCoroutine(Coroutine routine) => Player.Stop(routine);
  }

  /// <summary>
  /// World position is the parents' positions plus the local one; rotation and scale stay local.
  /// </summary>
  public class Transform : Component
  {
    internal readonly List<Transform> children = new List<Transform>();

    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Transform parent { get; private set; }

    public Vector3 position
    {
      get => parent == null ? localPosition : parent.position + localPosition;
      set => localPosition = parent == null ? value : value - parent.position;
    }

    public Quaternion rotation
    {
      get => localRotation;
      set => localRotation = value;
    }

    public void SetParent(Transform newParent)
    {
      Vector3 world = position;
      parent?.children.Remove(this);
      parent = newParent;
      newParent?.children.Add(this);
      position = world;
    }
  }
}
