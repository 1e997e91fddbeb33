// Stand-in for Unity's engine: coroutine handles and yield instructions, stepped by EngineHost's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait
		{
			NextFrame,
			Seconds,
			EndOfFrame,
			FixedUpdate,
			Routine,
			Operation
		}

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal Wait wait;
		internal int resumeFrame;
		internal float resumeTime;
		internal object waitingOn;

		internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
		{
			this.owner = owner;
			this.root = root;
			this.methodName = methodName;
			stack.Push(root);
		}

		// Runs the routine up to its next yield and records what it waits for.
		internal void Step()
		{
			while (!done)
			{
				if (owner.destroyed || !owner.gameObject.activeInHierarchy)
				{
					done = true;
					return;
				}
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					EngineHost.ReportException(e);
					done = true;
					return;
				}
				if (done)
				{
					return;
				}
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						done = true;
						return;
					}
					continue;
				}
				object current = top.Current;
				resumeFrame = Time.frameCount + 1;
				waitingOn = null;
				if (current == null)
				{
					wait = Wait.NextFrame;
					return;
				}
				if (current is WaitForSeconds)
				{
					wait = Wait.Seconds;
					resumeTime = Time.time + ((WaitForSeconds)current).seconds;
					return;
				}
				if (current is WaitForEndOfFrame)
				{
					wait = Wait.EndOfFrame;
					resumeFrame = EngineHost.InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
					return;
				}
				if (current is WaitForFixedUpdate)
				{
					wait = Wait.FixedUpdate;
					return;
				}
				if (current is Coroutine)
				{
					Coroutine other = (Coroutine)current;
					if (other.done)
					{
						continue;
					}
					wait = Wait.Routine;
					waitingOn = other;
					return;
				}
				if (current is AsyncOperation)
				{
					wait = Wait.Operation;
					waitingOn = current;
					return;
				}
				if (current is IEnumerator)
				{
					stack.Push((IEnumerator)current);
					continue;
				}
				wait = Wait.NextFrame;
				return;
			}
		}

		// Whether the routine may go on in the ordinary coroutine pass of this frame.
		internal bool ReadyInUpdatePass()
		{
			switch (wait)
			{
				case Wait.NextFrame:
					return Time.frameCount >= resumeFrame;
				case Wait.Seconds:
					return Time.frameCount >= resumeFrame && Time.time >= resumeTime;
				case Wait.Routine:
					return ((Coroutine)waitingOn).done;
				case Wait.Operation:
					return ((AsyncOperation)waitingOn).isDone;
			}
			return false;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		bool allowActivation = true;
		internal Action onComplete;
		internal int readyFrame;

		public bool isDone { get; internal set; }

		public float progress { get; internal set; }

		public bool allowSceneActivation
		{
			get { return allowActivation; }
			set { allowActivation = value; }
		}

		/// <summary>
		/// A plain event here, so a handler added after Finish is never called; Unity calls a
		/// handler added to an already completed operation straight away.
		/// </summary>
		public event Action<AsyncOperation> completed;

		internal void Finish()
		{
			if (onComplete != null)
			{
				onComplete();
			}
			progress = 1f;
			isDone = true;
			if (completed != null)
			{
				completed(this);
			}
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object loaded;

		public Object asset
		{
			get { return loaded; }
		}
	}
}
