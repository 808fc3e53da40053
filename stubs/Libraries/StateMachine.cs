// Stands in for the MonsterLove state machine: states are enum values whose <State>_Enter and
// <State>_Exit methods are found on the component by name; an IEnumerator one runs as a coroutine.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace MonsterLove.StateMachine
{
  public enum StateTransition
  {
    Overwrite,
    Safe
  }

  public class StateMachine<T> where T : struct, Enum
  {
    private readonly MonoBehaviour component;
    private bool hasState;
    private int changes;
    private Coroutine running;

    private StateMachine(MonoBehaviour component) => this.component = component;

    public event Action<T> Changed;

    public T State { get; private set; }

    public static StateMachine<T> Initialize(MonoBehaviour component) => new StateMachine<T>(component);

    public static StateMachine<T> Initialize(MonoBehaviour component, T startState)
    {
      StateMachine<T> fsm = Initialize(component);
      fsm.ChangeState(startState);
      return fsm;
    }

    /// <summary>
    /// Exits the current state and enters the new one, then raises Changed, unless Exit or Enter
    /// changed the state again: that inner change has told the final state. Overwrite stops an
    /// enter or exit coroutine still running; Safe waits for it to end first.
    /// </summary>
    public void ChangeState(T newState, StateTransition transition = StateTransition.Overwrite)
    {
      if (running != null && !running.done)
      {
        if (transition == StateTransition.Safe)
        {
          component.StartCoroutine(ChangeWhenDone(running, newState));
          return;
        }
        component.StopCoroutine(running);
      }
      int change = ++changes;
      if (hasState) Call(State + "_Exit");
      if (change != changes) return;
      State = newState;
      hasState = true;
      Call(newState + "_Enter");
      if (change == changes) Changed?.Invoke(newState);
    }

    private IEnumerator ChangeWhenDone(Coroutine coroutine, T newState)
    {
      yield return coroutine;
      ChangeState(newState, StateTransition.Safe);
    }

    private void Call(string methodName)
    {
      MethodInfo method = Player.Method(component.GetType(), methodName);
      if (method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null) is IEnumerator routine)
      {
        running = component.StartCoroutine(routine);
      }
    }
  }
}
