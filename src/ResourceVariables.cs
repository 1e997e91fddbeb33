/*
 * Holds the Resources path prefix that atlas texture names are appended to.
 */
using UnityEngine;
using WelteTix;

public static class ResourceVariables
{
	public static string AtlasResourceFolder = "AtlasTextures/";
}
