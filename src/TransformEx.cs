using UnityEngine;

public static class TransformEx
{
	/// <summary>
	/// Destroys every child of the transform. They leave it at once, as with NGUI's DestroyChildren,
	/// so a grid laid out in the same frame holds only the new children; as with any Destroy, the
	/// objects go at the end of the frame.
	/// </summary>
	public static void DestroyChildren(this Transform transform)
	{
		for (int i = transform.childCount - 1; i >= 0; --i)
		{
			Transform child = transform.GetChild(i);
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}
}
