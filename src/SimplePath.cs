/*
 * Holds an ordered list of path points and takes the first and last ones as the start and end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SimplePath : MonoBehaviour
{
	public Transform startPoint;

	public Transform endPoint;

	public List<Transform> path = new List<Transform>();

	private void Start()
	{
		// The list needs at least one entry; with exactly one, start and end are the same
		// transform.
		this.startPoint = this.path[0];
		this.endPoint = this.path[this.path.Count - 1];
	}
}
