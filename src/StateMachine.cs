using System;
using System.Collections.Generic;

/// <summary>
/// A state machine keyed by an enum: each state has an action run on entering it and one run each frame
/// while it is current (UpdateStateMachine, called from the owner's Update). Entering runs at once, so an
/// enter action may change the state again.
/// </summary>
public class StateMachine<T> where T : struct
{
	private readonly Dictionary<T, Action> enterActions = new Dictionary<T, Action>();
	private readonly Dictionary<T, Action> updateActions = new Dictionary<T, Action>();
	private bool hasState;
	private T current;

	public void ClearStateMachine()
	{
		enterActions.Clear();
		updateActions.Clear();
		hasState = false;
	}

	public void AddState(T state, Action onEnter, Action onUpdate = null)
	{
		enterActions[state] = onEnter;
		updateActions[state] = onUpdate;
	}

	public void ChangeState(T next)
	{
		current = next;
		hasState = true;
		Action onEnter;
		if (enterActions.TryGetValue(next, out onEnter) && onEnter != null)
		{
			onEnter();
		}
	}

	public void UpdateStateMachine()
	{
		Action onUpdate;
		if (hasState && updateActions.TryGetValue(current, out onUpdate) && onUpdate != null)
		{
			onUpdate();
		}
	}
}
