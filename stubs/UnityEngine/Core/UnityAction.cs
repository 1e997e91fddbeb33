// Stand-in for Unity's engine (UnityEngine.Events.UnityAction delegates of one and two arguments).
namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
