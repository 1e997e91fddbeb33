// Working replacement for Prime31 StateKit's Mecanim state (Prime31.StateKit.SKMecanimState<T>), written from the game's ten states.
using UnityEngine;

namespace Prime31.StateKit
{
	public abstract class SKMecanimState<T>
	{
		public int mecanimStateHash;
		protected SKMecanimStateMachine<T> _machine;
		protected T _context;

		public SKMecanimState(int mecanimStateHash)
		{
			this.mecanimStateHash = mecanimStateHash;
		}

		public SKMecanimState(string mecanimStateName) : this(Animator.StringToHash(mecanimStateName))
		{
		}

		internal void setMachineAndContext(SKMecanimStateMachine<T> machine, T context)
		{
			_machine = machine;
			_context = context;
		}

		public virtual void begin()
		{
		}

		public virtual void reason()
		{
		}

		public abstract void update(float deltaTime, AnimatorStateInfo stateInfo);

		public virtual void end()
		{
		}
	}
}
