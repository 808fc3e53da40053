// Stands in for DOTween: the few tweens the scripts start, advanced by Time.deltaTime each frame
// from one hidden MonoBehaviour kept across scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
  public delegate void TweenCallback();

  public enum Ease
  {
    Linear,
    OutQuad,
    OutBack,
    InBack
  }

  public class Tweener
  {
    internal UnityEngine.Object target;
    internal Action<float> apply;
    internal float duration, elapsed;
    internal TweenCallback onComplete;
    private Ease ease = Ease.OutQuad;
    private float overshoot = 1.70158f;

    /// <summary>
    /// Only this overload exists here. DOTween also has SetEase(Ease) without an overshoot.
    /// </summary>
    public Tweener SetEase(Ease ease, float overshoot)
    {
      this.ease = ease;
      this.overshoot = overshoot;
      return this;
    }

    public Tweener OnComplete(TweenCallback callback)
    {
      onComplete = callback;
      return this;
    }

    /// <summary>
    /// Only four eases exist in this stub, against DOTween's many.
    /// </summary>
    internal float Eased(float t)
    {
      float s = overshoot;
      switch (ease)
      {
        case Ease.Linear:
          return t;
        case Ease.OutBack:
          t -= 1f;
          return t * t * ((s + 1f) * t + s) + 1f;
        case Ease.InBack:
          return t * t * ((s + 1f) * t - s);
        default:
          return t * (2f - t);
      }
    }
  }

  public static class ShortcutExtensions
  {
    private static readonly List<Tweener> tweens = new List<Tweener>();
    private static TweenDriver driver;

    public static Tweener DOScale(this Transform target, float endValue, float duration)
    {
      Vector3 from = target.localScale;
      return Add(target, duration, k => target.localScale = from * (1f - k) + Vector3.one * (endValue * k));
    }

    public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
    {
      Vector3 from = target.position;
      return Add(target, duration, k => target.position = from * (1f - k) + endValue * k);
    }

    public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
    {
      Vector3 from = target.localPosition;
      return Add(target, duration, k => target.localPosition = new Vector3(from.x, from.y * (1f - k) + endValue * k, from.z));
    }

    public static Tweener DOFade(this Image target, float endValue, float duration)
    {
      float from = target.color.a;
      return Add(target, duration, k => target.color = new Color(target.color.r, target.color.g, target.color.b, from * (1f - k) + endValue * k));
    }

    /// <summary>
    /// Stops the transform's tweens where they are, without completing them.
    /// </summary>
    public static void DOKill(this Transform target) => tweens.RemoveAll(t => t.target == target);

    private static Tweener Add(UnityEngine.Object target, float duration, Action<float> apply)
    {
      if (driver == null)
      {
        GameObject host = new GameObject("[DOTween]");
        UnityEngine.Object.DontDestroyOnLoad(host);
        driver = host.AddComponent<TweenDriver>();
        tweens.Clear();
      }
      Tweener tween = new Tweener { target = target, duration = duration, apply = apply };
      tweens.Add(tween);
      return tween;
    }

    private class TweenDriver : MonoBehaviour
    {
      private void Update()
      {
        // Tweens advance from the first Update after they are made. None of DOTween's delay, loop
        // or update-type settings exist here.
        foreach (Tweener tween in tweens.ToList())
        {
          if (!tweens.Contains(tween)) continue;
          if (tween.target == null)
          {
            tweens.Remove(tween);
            continue;
          }
          tween.elapsed += Time.deltaTime;
          bool finished = tween.elapsed >= tween.duration;
          tween.apply(finished ? 1f : tween.Eased(tween.elapsed / tween.duration));
          if (!finished) continue;
          tweens.Remove(tween);
          tween.onComplete?.Invoke();
        }
      }
    }
  }
}
