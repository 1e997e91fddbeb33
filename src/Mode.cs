/*
 * The single serializable storage mode, LocalPlayerPrefs, which has the value 0.
 */
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public enum Mode
{
	LocalPlayerPrefs,
};
