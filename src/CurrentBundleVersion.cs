/// <summary>
/// Holds the bundle version string that config downloads turn into a folder name.
/// </summary>
public static class CurrentBundleVersion
{
	public static readonly string version = "1.0";
}
