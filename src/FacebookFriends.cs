/*
 * Holds a serialized friend list and a prefab; NumFriends reads the list's live count.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookFriends : MonoBehaviour
{
	public int NumFriends
	{
		get
		{
			return FriendsList.Count;
		}
	}
	

	public List<Friend> FriendsList = new List<Friend>();

	public GameObject friendPrefab;

}
