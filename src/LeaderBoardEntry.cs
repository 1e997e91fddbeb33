using UnityEngine;

/// <summary>
/// One row of a mini-game leaderboard: picture, name and score.
/// </summary>
public class LeaderBoardEntry
{
	public Texture _texture;
	public string _name;
	public int _score;

	public LeaderBoardEntry(string name, int score, Texture texture)
	{
		_name = name;
		_score = score;
		_texture = texture;
	}
}
