/// <summary>
/// Config file kinds: CharacterDataConfig through ScheduledTaskConfig take 0 to 8, while the four
/// mix-up difficulties and DailyRewards take 1000 to 1004.
/// </summary>
public enum ConfigFileType
{
	CharacterDataConfig = 0,
	TimedQuestActivityConfig,
	StoryBookDataConfig,
	LevelXPTableConfig,
	PlayerInitConfig,
	AdvertisingConfig,
	NotificationsConfig,
	TutorialConfig,
	ScheduledTaskConfig,

	MagicMirrorMixUpDifficulty1 = 1000,
	MagicMirrorMixUpDifficulty2,
	MagicMirrorMixUpDifficulty3,
	MagicMirrorMixUpDifficulty4,
	DailyRewards
}
