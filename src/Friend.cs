/// <summary>
/// A Facebook friend of the player.
/// </summary>
[System.Serializable]
public class Friend
{
	public string id;
	public string name;
}
