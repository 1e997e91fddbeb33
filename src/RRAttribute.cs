using System;

/// <summary>
/// Markers for the obfuscation step of the build.
/// </summary>
public static class RRAttribute
{
	/// <summary>
	/// Keeps a class's name as written, for classes found by name (SendMessage, reflection,
	/// serialised data).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class Dontsobfus : Attribute
	{
	}
}
