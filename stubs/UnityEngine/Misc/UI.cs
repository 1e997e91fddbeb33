// Stand-in for Unity's engine (UnityEngine.UI): the game only names the namespace (TrainBarrier.cs); one plain type keeps it known.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
	}
}
