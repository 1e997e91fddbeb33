/*
 * Debug categories; Num follows the fifteen categories, so its value is 15.
 */
namespace WelteTix
{
	public enum DebugType
	{
		General, 
		Game,
		Animation,
		Audio,
		Advertising,
		Social,
		System,
		Metrics,
		Notifications,
		Singleton,
		UI,
		AssetBundles,
		IAP,
		Serialization,
		Timer,

		Num
	}
}
