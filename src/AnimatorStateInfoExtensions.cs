/*
 * Extension method that returns an AnimatorStateInfo's name hash through a method call.
 */
using UnityEngine;
 
public static class AnimatorStateInfoExtensions
{
	public static int NameHash(this AnimatorStateInfo animatorStateInfo)
	{
		return animatorStateInfo.nameHash;
	}
}
