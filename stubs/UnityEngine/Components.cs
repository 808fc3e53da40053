// Stands in for the Unity engine: the built-in components the scripts use (physics, renderers,
// camera, animation, particles, audio and the UI's Image, Text and Button). Nothing is drawn or
// heard; Player.cs moves the bodies and reports triggers and visibility.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  public static class Physics2D
  {
    public static Vector2 gravity = new Vector2(0f, -9.81f);
  }

  public class Rigidbody2D : Component
  {
    public Vector2 velocity;
    public float angularVelocity;
    public float gravityScale = 1f;
    public bool simulated = true;

    public Vector2 position
    {
      get => transform.position;
      set => transform.position = new Vector3(value.x, value.y, transform.position.z);
    }

    public float rotation
    {
      get => transform.rotation.eulerAngles.z;
      set => transform.rotation = Quaternion.Euler(0f, 0f, value);
    }

    /// <summary>
    /// Does nothing in this stub, since bodies never sleep here; in Unity it wakes a sleeping body.
    /// </summary>
    public void WakeUp()
    {
    }
  }

  public class Collider2D : Behaviour
  {
    public bool isTrigger;
  }

  public class CircleCollider2D : Collider2D
  {
    public float radius = 0.5f;
  }

  public class EdgeCollider2D : Collider2D
  {
    public Vector2[] points = new Vector2[0];
  }

  public class Renderer : Component
  {
    /// <summary>
    /// False until the first check finds the renderer in the main camera's view.
    /// </summary>
    public bool isVisible { get; internal set; }

    /// <summary>
    /// Visibility is tested on these points only, so a sprite counts as seen only when its
    /// transform position is in view, unlike Unity, which uses the renderer's bounds.
    /// </summary>
    internal virtual IEnumerable<Vector3> Points()
    {
      yield return transform.position;
    }
  }

  public class Sprite : Object
  {
  }

  public class SpriteRenderer : Renderer
  {
    public Sprite sprite;
  }

  public class LineRenderer : Renderer
  {
    private readonly List<Vector3> points = new List<Vector3>();

    public float startWidth, endWidth;
    public bool useWorldSpace = true;

    public int positionCount
    {
      get => points.Count;
      set
      {
        while (points.Count < value) points.Add(Vector3.zero);
        points.RemoveRange(value, points.Count - value);
      }
    }

    public void SetPosition(int index, Vector3 position) => points[index] = position;

    public Vector3 GetPosition(int index) => points[index];

    internal override IEnumerable<Vector3> Points() => points.Select(p => useWorldSpace ? p : transform.position + p);
  }

  /// <summary>
  /// An orthographic camera looking along z.
  /// </summary>
  public class Camera : Behaviour
  {
    public float orthographicSize = 5f;

    public static Camera main => Player.Live<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));

    private float HalfWidth => orthographicSize * Screen.width / Screen.height;

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
      Vector3 centre = transform.position;
      return new Vector3(centre.x + (position.x / Screen.width * 2f - 1f) * HalfWidth,
        centre.y + (position.y / Screen.height * 2f - 1f) * orthographicSize, centre.z + position.z);
    }

    internal bool Sees(Vector3 point)
    {
      Vector3 centre = transform.position;
      return System.Math.Abs(point.x - centre.x) <= HalfWidth && System.Math.Abs(point.y - centre.y) <= orthographicSize;
    }
  }

  public class Animator : Behaviour
  {
    /// <summary>
    /// Only logs the trigger; unlike Unity, no animation state changes.
    /// </summary>
    public void SetTrigger(string trigger) => Debug.Log("[Animator] " + name + ": " + trigger);
  }

  public class ParticleSystem : Component
  {
    public int particleCount { get; private set; }

    /// <summary>
    /// The count only grows in this stub; in Unity particles die and the count falls.
    /// </summary>
    public void Emit(int count) => particleCount += count;
  }

  public class AudioClip : Object
  {
  }

  public class AudioSource : Behaviour
  {
    public AudioClip clip;
    public bool loop;

    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;

    public void Stop() => isPlaying = false;

    public void PlayOneShot(AudioClip clip) => Debug.Log("[Audio] " + clip);
  }
}

namespace UnityEngine.UI
{
  public class Image : Behaviour
  {
    public Color color = Color.white;
    public float fillAmount = 1f;
  }

  public class Text : Behaviour
  {
    public string text = "";
  }

  public class Button : Behaviour
  {
    public bool interactable = true;
  }
}
