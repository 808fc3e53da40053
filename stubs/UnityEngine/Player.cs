// Stands in for the Unity player: it keeps the objects and scenes, sends the scripts' messages,
// runs coroutines, moves bodies under gravity and reports triggers and visibility. Time is
// simulated (1/60 s a frame) and nothing is rendered. The host surface (AddScene, Run, Frame,
// Wait, Pointer, Pause) is for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
  public static class Player
  {
    private const float FrameTime = 1f / 60f;
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
    private static readonly List<Action> pending = new List<Action>();
    private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
    private static List<MethodInfo> initMethods;
    private static Scene building;

    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Component> components = new List<Component>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static readonly List<Scene> loaded = new List<Scene>();

    /// <summary>
    /// A scene is code that creates its GameObjects, as the scene file would.
    /// </summary>
    public static void AddScene(string name, Action build) => scenes[name] = build;

    /// <summary>
    /// A fresh start: what an earlier run left is destroyed, time starts again, the
    /// [RuntimeInitializeOnLoadMethod] methods run, then the scene is loaded.
    /// </summary>
    public static void Run(string scene)
    {
      objects.ToList().ForEach(Destroy);
      loaded.Clear();
      pending.Clear();
      coroutines.Clear();
      touching.Clear();
      Time.time = Time.unscaledTime = Time.deltaTime = 0f;
      Time.timeScale = 1f;
      Time.frameCount = 0;
      Input.Feed(Vector2.zero, false);
      Input.EndFrame();
      initMethods = initMethods ?? FindInitMethods();
      // Unity runs such methods, by default, after the first scene has loaded and its Awake calls
      // have run; in this stub they run before the scene is even queued.
      initMethods.ForEach(m => m.Invoke(null, null));
      SceneManager.LoadScene(scene);
      CompleteSceneOperations();
    }

    public static void Frame()
    {
      Time.frameCount++;
      Time.unscaledTime += FrameTime;
      Time.deltaTime = FrameTime * Time.timeScale;
      Time.time += Time.deltaTime;
      CompleteSceneOperations();
      // Physics runs once a frame with the frame's delta, not on Unity's fixed timestep, and
      // before Start, so a new object can get OnTriggerEnter2D before its Start; FixedUpdate and
      // LateUpdate are never sent.
      PhysicsStep();
      foreach (MonoBehaviour behaviour in Running())
      {
        if (!behaviour.started && Runs(behaviour))
        {
          behaviour.started = true;
          if (Send(behaviour, "Start") is IEnumerator routine) StartCoroutine(behaviour, routine);
        }
      }
      foreach (MonoBehaviour behaviour in Running())
      {
        if (behaviour.started && Runs(behaviour)) Send(behaviour, "Update");
      }
      Resume(false);
      UpdateVisibility();
      Resume(true);
      Input.EndFrame();
    }

    public static void Wait(float seconds)
    {
      float end = Time.unscaledTime + seconds;
      while (Time.unscaledTime < end) Frame();
    }

    /// <summary>
    /// The finger at a screen position, pressed or not; the next frame sees it.
    /// </summary>
    public static void Pointer(Vector2 screenPosition, bool pressed) => Input.Feed(screenPosition, pressed);

    public static void Pause(bool paused)
    {
      foreach (MonoBehaviour behaviour in Live<MonoBehaviour>()) Send(behaviour, "OnApplicationPause", paused);
    }

    internal static IEnumerable<T> Live<T>() => components.Where(c => c is T && c.gameObject.activeInHierarchy).Cast<T>().ToList();

    private static List<MonoBehaviour> Running() => Live<MonoBehaviour>().Where(Runs).ToList();

    private static bool Runs(MonoBehaviour behaviour) => !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

    internal static Scene NewObjectScene() => building ?? loaded.LastOrDefault();

    internal static MethodInfo Method(Type type, string name)
    {
      if (!methods.TryGetValue((type, name), out MethodInfo method))
      {
        for (Type t = type; t != null && method == null; t = t.BaseType) method = t.GetMethod(name, Members);
        methods[(type, name)] = method;
      }
      return method;
    }

    /// <summary>
    /// Calls a message by name at any access level; an exception is logged and play goes on.
    /// </summary>
    internal static object Send(Component target, string message, params object[] args)
    {
      MethodInfo method = Method(target.GetType(), message);
      if (method == null || method.GetParameters().Length != args.Length) return null;
      try
      {
        return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
      }
      catch (Exception exception)
      {
        Debug.LogException(exception);
        return null;
      }
    }

    private static void SendToObject(GameObject target, string message, params object[] args)
    {
      foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList()) Send(behaviour, message, args);
    }

    internal static T AddComponent<T>(GameObject target, T component) where T : Component
    {
      component.gameObject = target;
      target.components.Add(component);
      components.Add(component);
      if (building == null && target.activeInHierarchy) Wake(component);
      return component;
    }

    private static void Wake(Component component)
    {
      if (!component.awoken)
      {
        component.awoken = true;
        Send(component, "Awake");
      }
      if (!component.destroyed && component is Behaviour behaviour && behaviour.enabled && component.gameObject.activeInHierarchy) Send(component, "OnEnable");
    }

    private static IEnumerable<GameObject> Subtree(GameObject root)
    {
      return new[] { root }.Concat(root.transform.children.SelectMany(t => Subtree(t.gameObject)));
    }

    internal static void SetActive(GameObject target, bool value)
    {
      if (target.active == value) return;
      List<GameObject> wasActive = Subtree(target).Where(o => o.activeInHierarchy).ToList();
      target.active = value;
      if (building != null) return;
      foreach (GameObject changed in Subtree(target).Where(o => o.activeInHierarchy != wasActive.Contains(o)).ToList())
      {
        foreach (Component component in changed.components.ToList())
        {
          if (value)
          {
            Wake(component);
            continue;
          }
          if (component.awoken && component is Behaviour behaviour && behaviour.enabled) Send(component, "OnDisable");
          StopCoroutines(component);
        }
      }
    }

    internal static void Destroy(Object target)
    {
      if (ReferenceEquals(target, null) || target.destroyed) return;
      if (target is GameObject root)
      {
        foreach (GameObject gameObject in Subtree(root).ToList())
        {
          gameObject.components.OrderBy(c => c is Transform).ToList().ForEach(Destroy);
          gameObject.destroyed = true;
          objects.Remove(gameObject);
        }
        root.transform.SetParent(null);
        return;
      }
      if (target is Component component)
      {
        // Unity sends OnDisable to an enabled behaviour before OnDestroy; in this stub only
        // OnDestroy is sent.
        if (component.awoken) Send(component, "OnDestroy");
        StopCoroutines(component);
        components.Remove(component);
        component.gameObject.components.Remove(component);
      }
      target.destroyed = true;
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
      Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
      coroutines.Add(coroutine);
      Step(coroutine);
      return coroutine;
    }

    internal static void Stop(Coroutine coroutine)
    {
      coroutine.done = true;
      coroutines.Remove(coroutine);
    }

    private static void StopCoroutines(Component owner) => coroutines.Where(c => c.owner == owner).ToList().ForEach(Stop);

    private static void Step(Coroutine coroutine)
    {
      bool more;
      try
      {
        more = coroutine.routine.MoveNext();
      }
      catch (Exception exception)
      {
        Debug.LogException(exception);
        more = false;
      }
      if (!more || coroutine.done)
      {
        Stop(coroutine);
        return;
      }
      object wait = coroutine.routine.Current;
      coroutine.wait = wait is IEnumerator nested ? StartCoroutine(coroutine.owner, nested) : wait;
      coroutine.waitStart = wait is WaitForSecondsRealtime ? Time.unscaledTime : Time.time;
      coroutine.waitFrame = Time.frameCount;
    }

    private static bool Ready(Coroutine coroutine, bool endOfFrame)
    {
      if (endOfFrame || coroutine.wait is WaitForEndOfFrame) return endOfFrame && coroutine.wait is WaitForEndOfFrame;
      if (coroutine.waitFrame == Time.frameCount) return false;
      switch (coroutine.wait)
      {
        case WaitForSeconds seconds:
          return Time.time - coroutine.waitStart >= seconds.seconds;
        case WaitForSecondsRealtime seconds:
          return Time.unscaledTime - coroutine.waitStart >= seconds.seconds;
        case AsyncOperation operation:
          return operation.isDone;
        case Coroutine other:
          return other.done;
        default:
          return true;
      }
    }

    private static void Resume(bool endOfFrame)
    {
      foreach (Coroutine coroutine in coroutines.ToList())
      {
        if (!coroutine.done && Ready(coroutine, endOfFrame)) Step(coroutine);
      }
    }

    internal static AsyncOperation Queue(string sceneName, LoadSceneMode mode, Scene unload)
    {
      if (sceneName != null && !scenes.ContainsKey(sceneName))
      {
        Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: it was not added to the player");
        return null;
      }
      AsyncOperation operation = new AsyncOperation();
      pending.Add(() =>
      {
        if (unload != null) Unload(unload);
        else Load(sceneName, mode);
        operation.isDone = true;
      });
      return operation;
    }

    private static void CompleteSceneOperations()
    {
      List<Action> operations = pending.ToList();
      pending.Clear();
      operations.ForEach(operation => operation());
    }

    private static void Load(string name, LoadSceneMode mode)
    {
      if (mode == LoadSceneMode.Single) loaded.ToList().ForEach(Unload);
      Scene scene = new Scene(name);
      loaded.Add(scene);
      building = scene;
      try
      {
        scenes[name]();
      }
      finally
      {
        building = null;
      }
      foreach (Component component in components.Where(c => c.gameObject.scene == scene).ToList())
      {
        if (!component.awoken && !component.destroyed && component.gameObject.activeInHierarchy) Wake(component);
      }
    }

    private static void Unload(Scene scene)
    {
      loaded.Remove(scene);
      objects.Where(o => o.scene == scene && o.transform.parent == null).ToList().ForEach(Destroy);
    }

    /// <summary>
    /// Gravity moves each simulated body; circles that start to overlap, one of them a trigger,
    /// send OnTriggerEnter2D to both objects. There is no other collision.
    /// </summary>
    private static void PhysicsStep()
    {
      float dt = Time.deltaTime;
      foreach (Rigidbody2D body in Live<Rigidbody2D>().Where(b => b.simulated))
      {
        // Only gravity acts in this stub: no drag, no collision response and no turning from
        // angularVelocity, unlike Unity.
        body.velocity = body.velocity + Physics2D.gravity * (body.gravityScale * dt);
        body.position = body.position + body.velocity * dt;
      }
      List<CircleCollider2D> circles = Live<CircleCollider2D>().Where(c => c.enabled).ToList();
      HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
      for (int i = 0; i < circles.Count; i++)
      {
        for (int j = i + 1; j < circles.Count; j++)
        {
          CircleCollider2D a = circles[i], b = circles[j];
          // No Rigidbody2D is needed on either circle, unlike Unity, and the radius is not scaled
          // by localScale; EdgeCollider2D never takes part.
          if (!(a.isTrigger || b.isTrigger) || Vector2.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
          now.Add((a, b));
          if (touching.Contains((a, b))) continue;
          SendToObject(a.gameObject, "OnTriggerEnter2D", b);
          SendToObject(b.gameObject, "OnTriggerEnter2D", a);
        }
      }
      // Pairs that stop overlapping simply drop out; OnTriggerExit2D and OnTriggerStay2D are never
      // sent.
      touching = now;
    }

    /// <summary>
    /// A renderer is visible while any of its points lies in the main camera's view.
    /// </summary>
    private static void UpdateVisibility()
    {
      // Only the main camera counts; in Unity any camera, including the editor's scene view, can
      // make a renderer visible.
      Camera camera = Camera.main;
      foreach (Renderer renderer in Live<Renderer>())
      {
        bool visible = camera != null && renderer.Points().Any(camera.Sees);
        if (visible == renderer.isVisible || renderer.destroyed) continue;
        renderer.isVisible = visible;
        SendToObject(renderer.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible");
      }
    }

    /// <summary>
    /// The [RuntimeInitializeOnLoadMethod] methods of this assembly and of the loaded assemblies
    /// that build on it, with the assemblies they reference.
    /// </summary>
    private static List<MethodInfo> FindInitMethods()
    {
      Assembly engine = typeof(Player).Assembly;
      HashSet<string> seen = new HashSet<string>();
      Queue<Assembly> queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
      List<Assembly> found = new List<Assembly>();
      while (queue.Count > 0)
      {
        Assembly assembly = queue.Dequeue();
        AssemblyName[] references = assembly.GetReferencedAssemblies();
        if (!seen.Add(assembly.FullName) || (assembly != engine && references.All(r => r.Name != engine.GetName().Name))) continue;
        found.Add(assembly);
        foreach (AssemblyName reference in references) queue.Enqueue(Assembly.Load(reference));
      }
      return found.SelectMany(a => a.GetTypes())
        .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))).ToList();
    }
  }
}
