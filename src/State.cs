using UnityEngine;

/// <summary>
/// Base for owner-driven states. Every hook does nothing by default, so a subclass overrides only
/// what it needs, and the owner decides when each is called.
/// </summary>
public class State<T> {

  /// <summary>
  /// Called once when we enter a state.
  /// </summary>
  /// <param name="owner"> the object callling the method.</param>
  public virtual void Enter(T owner){ }

  /// <summary>
  /// Called during the Unity update cycle.
  /// </summary>
  /// <param name="owner"> the object callling the method.</param>
  public virtual void Update(T owner){ }

  /// <summary>
  /// Called during the Unity fixed update cycle, this isn't always guaranteed to be only called once per frame
  /// </summary>
  /// <param name="owner"> the object callling the method.</param>
  public virtual void FixedUpdate(T owner){ }

  /// <summary>
  /// Called when we leave this state.
  /// </summary>
  /// <param name="owner"> the object callling the method.</param>
  public virtual void Exit(T owner){ }
}
