// Stands in for the Unity engine: its runtime services (Debug, Application, PlayerPrefs, Screen,
// Time, Input), attributes, yield instructions and the SceneManager. The host (Player) sets what
// a device would: the screen, the network and where saves go.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
  public enum LogType
  {
    Error,
    Assert,
    Warning,
    Log,
    Exception
  }

  public static class Debug
  {
    public static void Log(object message) => Write(message, LogType.Log, "");
    public static void LogWarning(object message) => Write(message, LogType.Warning, "");
    public static void LogError(object message) => Write(message, LogType.Error, "");
    public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));

    public static void LogException(Exception exception) => Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");

    private static void Write(object message, LogType type, string stackTrace)
    {
      string condition = message?.ToString() ?? "Null";
      Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
      Application.Raise(condition, stackTrace, type);
    }
  }

  public enum NetworkReachability
  {
    NotReachable,
    ReachableViaCarrierDataNetwork,
    ReachableViaLocalAreaNetwork
  }

  public static class Application
  {
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    private static string dataPath;

    public static event LogCallback logMessageReceived;

    /// <summary>
    /// Stored only; each frame in this stub always advances 1/60 s whatever this is set to.
    /// </summary>
    public static int targetFrameRate { get; set; }

    /// <summary>
    /// Set by the host; the device is online unless it says otherwise.
    /// </summary>
    public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

    /// <summary>
    /// Settable in this stub for the host; read-only in Unity, where the platform chooses the
    /// folder.
    /// </summary>
    public static string persistentDataPath
    {
      get => dataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
      set => dataPath = value;
    }

    internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
  }

  /// <summary>
  /// One file per key under Application.persistentDataPath, so a save outlives the process.
  /// </summary>
  public static class PlayerPrefs
  {
    /// <summary>
    /// The key is used as a file name, so it must be a valid one; Unity keeps prefs in a platform
    /// store, not in files.
    /// </summary>
    public static string GetString(string key, string defaultValue)
    {
      string path = Path.Combine(Application.persistentDataPath, key);
      return File.Exists(path) ? File.ReadAllText(path) : defaultValue;
    }

    public static void SetString(string key, string value)
    {
      Directory.CreateDirectory(Application.persistentDataPath);
      File.WriteAllText(Path.Combine(Application.persistentDataPath, key), value);
    }
  }

  public static class Screen
  {
    /// <summary>
    /// Settable in this stub; read-only in Unity, where the device reports its size.
    /// </summary>
    public static int width { get; set; } = 1080;
    public static int height { get; set; } = 1920;
  }

  public static class Time
  {
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float unscaledTime { get; internal set; }
    public static float timeScale { get; set; } = 1f;
    public static int frameCount { get; internal set; }
  }

  /// <summary>
  /// One finger, fed by Player.Pointer.
  /// </summary>
  public static class Input
  {
    private static bool held, down, up;

    public static Vector3 mousePosition { get; private set; }

    public static bool GetMouseButtonDown(int button) => button == 0 && down;
    public static bool GetMouseButton(int button) => button == 0 && held;
    public static bool GetMouseButtonUp(int button) => button == 0 && up;

    internal static void Feed(Vector2 position, bool pressed)
    {
      mousePosition = position;
      down |= pressed && !held;
      up |= !pressed && held;
      held = pressed;
    }

    internal static void EndFrame() => down = up = false;
  }

  [AttributeUsage(AttributeTargets.Field)]
  public sealed class SerializeField : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ExecuteInEditMode : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Method)]
  public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
  {
  }

  public class WaitForSeconds
  {
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
  }

  public class WaitForSecondsRealtime
  {
    internal readonly float seconds;

    public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
  }

  public class WaitForEndOfFrame
  {
  }

  public class AsyncOperation
  {
    public bool isDone { get; internal set; }
  }

  public sealed class Coroutine
  {
    internal MonoBehaviour owner;
    internal System.Collections.IEnumerator routine;
    internal object wait;
    internal float waitStart;
    internal int waitFrame;
    internal bool done;
  }
}

namespace UnityEngine.SceneManagement
{
  public enum LoadSceneMode
  {
    Single,
    Additive
  }

  /// <summary>
  /// A class in this stub, so a missing scene is null; in Unity Scene is a struct.
  /// </summary>
  public class Scene
  {
    internal Scene(string name) => this.name = name;

    public string name { get; }
  }

  /// <summary>
  /// Loads and unloads are carried out at the start of the next frame.
  /// </summary>
  public static class SceneManager
  {
    public static int sceneCount => Player.loaded.Count;

    public static Scene GetSceneAt(int index) => Player.loaded[index];

    public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Player.Queue(sceneName, mode, null);

    public static AsyncOperation UnloadSceneAsync(Scene scene) => Player.Queue(null, LoadSceneMode.Additive, scene);
  }
}
