/// <summary>
/// Notification kinds numbered 0 to 6, with Invalid set apart at 10000.
/// </summary>
public enum NotificationType
{
	AsleepAndEnergyFull,
	AwakeAndEnergyEmpty ,
	FoodEmpty ,
	CustomFull,
	Away24Hours,
	QuestsReplenished,
	DailyGift,

	Invalid = 10000
}
