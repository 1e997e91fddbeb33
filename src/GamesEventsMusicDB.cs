/*
 * Holds two lists of components set in the inspector; it has no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamesEventsMusicDB : MonoBehaviour 
{
	public List<MonoBehaviour> eventsList = new List<MonoBehaviour>();
	public List<MonoBehaviour> sceneGamesList = new List<MonoBehaviour>();
}
