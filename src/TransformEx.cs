using UnityEngine;

public static class TransformEx
{
	/// <summary>
	/// Destroys every child of the transform. As with any Destroy, the children go at the end of
	/// the frame.
	/// </summary>
	public static void DestroyChildren(this Transform transform)
	{
		for (int i = transform.childCount - 1; i >= 0; --i)
		{
			Object.Destroy(transform.GetChild(i).gameObject);
		}
	}
}
