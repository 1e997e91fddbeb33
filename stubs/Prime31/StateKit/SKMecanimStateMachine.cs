// Working replacement for Prime31 StateKit's Mecanim state machine (Prime31.StateKit.SKMecanimStateMachine<T>), written from the game's callers; this project's version drives the game's AnimatorWrapper instead of an Animator.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31.StateKit
{
	public sealed class SKMecanimStateMachine<T>
	{
		public AnimatorWrapper animator;
		public event Action onStateChanged;
		public float elapsedTimeInState;

		private readonly T _context;
		private readonly Dictionary<Type, SKMecanimState<T>> _states = new Dictionary<Type, SKMecanimState<T>>();
		private SKMecanimState<T> _currentState;

		public SKMecanimStateMachine(AnimatorWrapper animator, T context, SKMecanimState<T> initialState)
		{
			this.animator = animator;
			_context = context;
			addState(initialState);
			_currentState = initialState;
			_currentState.begin();
		}

		public SKMecanimState<T> currentState
		{
			get
			{
				return _currentState;
			}
		}

		public void addState(SKMecanimState<T> state)
		{
			state.setMachineAndContext(this, _context);
			_states[state.GetType()] = state;
		}

		// The current state first decides whether to change state, then the (possibly new) current state updates with layer 0's animator state.
		public void update(float deltaTime)
		{
			elapsedTimeInState += deltaTime;
			_currentState.reason();
			_currentState.update(deltaTime, animator.GetCurrentAnimatorStateInfo(0));
		}

		// Changing to the state already current does nothing; otherwise the old state ends, the new one begins and onStateChanged fires.
		public R changeState<R>() where R : SKMecanimState<T>
		{
			Type newType = typeof(R);
			if (_currentState != null && _currentState.GetType() == newType)
			{
				return (R)_currentState;
			}
			SKMecanimState<T> next;
			if (!_states.TryGetValue(newType, out next))
			{
				Debug.LogError("SKMecanimStateMachine: state " + newType.Name + " was never added");
				return null;
			}
			if (_currentState != null)
			{
				_currentState.end();
			}
			_currentState = next;
			elapsedTimeInState = 0f;
			_currentState.begin();
			if (onStateChanged != null)
			{
				onStateChanged();
			}
			return (R)next;
		}
	}
}
