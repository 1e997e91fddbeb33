using System.Collections.Generic;

/// <summary>
/// Leaderboards of the mini-games. Friends' scores would come from Facebook,
/// which the sign-in does not provide, so a board holds the player's own high score.
/// </summary>
public static class LeaderBoards
{
	public static List<LeaderBoardEntry> GetLeaderBoardMiniGame(Actions miniGame)
	{
		List<LeaderBoardEntry> entries = new List<LeaderBoardEntry>();

		Player player = Player.Instance;
		if (player != null && Player.IsMiniGameAction(miniGame))
		{
			string name = string.IsNullOrEmpty(player.firstName) ? Localization.Get("YOU") : player.firstName;
			entries.Add(new LeaderBoardEntry(name, player.GetMiniGameHighScore(miniGame), null));
		}

		return entries;
	}
}
