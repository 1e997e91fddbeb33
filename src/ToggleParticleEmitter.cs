/*
 * Holds a serialisable bool UnityEvent whose Toggle method raises it with the given value.
 */
using UnityEngine;


public class ToggleParticleEmitter : MonoBehaviour
{
	[System.Serializable]
	public class ToggleEvent : UnityEngine.Events.UnityEvent<bool>
	{
		public void Toggle(bool toggle)
		{
			Invoke(toggle);
		}
	}

	public ToggleEvent toggleParticle;
}
