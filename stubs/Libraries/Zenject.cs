// Stands in for Zenject: [Inject] fields filled from instances that the scene's MonoInstallers
// bind, done by a SceneContext in its Awake.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class InjectAttribute : Attribute
  {
  }

  public class DiContainer
  {
    private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

    public void BindInstance<T>(T instance) => instances[typeof(T)] = instance;

    /// <summary>
    /// Sets every [Inject] field, private ones and base classes' too, that has a bound instance.
    /// </summary>
    public void Inject(object target)
    {
      for (Type type = target.GetType(); type != null; type = type.BaseType)
      {
        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
          if (field.IsDefined(typeof(InjectAttribute)) && instances.TryGetValue(field.FieldType, out object value)) field.SetValue(target, value);
        }
      }
    }
  }

  public class MonoInstaller : MonoBehaviour
  {
    protected DiContainer Container { get; private set; }

    public virtual void InstallBindings()
    {
    }

    internal void Install(DiContainer container)
    {
      Container = container;
      InstallBindings();
    }
  }

  /// <summary>
  /// The first object of a scene that needs injection, so its Awake comes before the others'.
  /// </summary>
  public class SceneContext : MonoBehaviour
  {
    private void Awake()
    {
      DiContainer container = new DiContainer();
      foreach (MonoInstaller installer in FindObjectsOfType<MonoInstaller>()) installer.Install(container);
      foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>()) container.Inject(behaviour);
    }
  }
}
