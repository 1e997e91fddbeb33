/*
 * Tracks which signposts are lit in enabledSigns and which unlocked items are still unseen in
 * unlockedItems, and saves both to PlayerPrefs under keys that begin with prefPrefix. Start
 * restores that state, registers message handlers by method name, checks the daily challenge and
 * broadcasts OnSignPostChange, after which SignPostToggle components query isEnabled again. Unseen
 * items light ItemShop or MapButton, owned minigames that were never used light Chest, and a
 * stored day stamp controls DailyChallenge. It also copies predefined tween settings onto tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelteTix;
using Random = UnityEngine.Random;

public class SignPostManager : Singleton<SignPostManager>
{
	private System.DateTime lastDaySignAppeared;

	public enum SignPostType
	{
		DailyChallenge,
		ItemShop,
		StoryBook,
		Chest,
		MapButton

	}

	public List<SignPostType> enabledSigns = new List<SignPostType>();

	/// <summary>
	/// The prefix plus a type name holds 1 or 0 for that sign, the prefix plus "_ITEM" holds the
	/// unseen items, and the prefix plus "DailyChallenge_HAS_SHOW" or "DailyChallengeDAY" holds the
	/// daily flag and the day stamp.
	/// </summary>
	private string prefPrefix = "SIGNPOST_MANAGER_";

	[System.Serializable]
	public class UnlockeditemData
	{
		public int id;
		public VendorType vendorType;
		public UnlockeditemData(int ID, VendorType vtype)
		{
			id = ID;
			vendorType = vtype;
		}
	}


	/// <summary>
	/// True when the daily sign counts as seen today or a reward is claimable; while it is false,
	/// CheckDailyChallange lights the sign.
	/// </summary>
	private bool hasShowDailyQuestSign;

	[Header("Default Bounce")]
	public TweenScale defaultTweenScale;

	[Header("Gauge Tween")]
	public GameObject currentTweenGauge;

	public bool isAnimating = false;
	[Header("Pre Defined Tweens")]
	public GameObject defaultSignPostTween;
	public GameObject gaugeTween;
	public GameObject dailyChallangeTween;
	public GameObject bookTween;
	public GameObject chestTween;
	public GameObject gaugeGlowTween;
	public GameObject vendorScreenTween;

	public static new SignPostManager Instance
	{
		set { Singleton<SignPostManager>.mInstance = value; }
		get { return (SignPostManager)Singleton<SignPostManager>.mInstance; }
	}

	[Header("Book Data")]
	public int unonpenedBoxes;
	public int firstPageWithUnponedBox;

	/// <summary>
	/// Unseen unlocks; they drive the ItemShop and MapButton signs and VendorHasNewUnlock, and
	/// SaveUnlockedToPrefs writes them back.
	/// </summary>
	public List<UnlockeditemData> unlockedItems = new List<UnlockeditemData>();


	private void Start()
	{
		defaultTweenScale = GetComponent<TweenScale>();
		// Restoring first lets CheckDailyChallange see a persisted DailyChallenge entry, so it
		// does not add a second one.
		RestoreFromPlayerPrefs();
		MessageManager.RegisterListener(new Listener(MessageID.OnScreenChanged, gameObject, "OnScreenChanged"));
		MessageManager.RegisterListener(new Listener(MessageID.OnRewardItem, gameObject, "OnNewItemRewarded"));
		MessageManager.RegisterListener(new Listener(MessageID.OnPlayerReceivedSticker, gameObject, "OnTileUnlocked"));
		MessageManager.RegisterListener(new Listener(MessageID.OnTimedQuestComplete, gameObject, "SetDailyAsSeen"));

		MessageManager.RegisterListener(new Listener(MessageID.OncharacterTapHungry, gameObject, "ProcessTapMessage"));
		MessageManager.RegisterListener(new Listener(MessageID.OnCharacterTapTired, gameObject, "ProcessTapMessage"));
		MessageManager.RegisterListener(new Listener(MessageID.OnCharacterTapSleeping, gameObject, "ProcessTapMessage"));

		MessageManager.RegisterListener(new Listener(MessageID.OnItemBought, gameObject, "ProcessItemBought"));
		MessageManager.RegisterListener(new Listener(MessageID.ItemsGaugeToggle, gameObject, "ItemsGaugeOpened"));
		MessageManager.RegisterListener(new Listener(MessageID.OnConsumeItemDoAction, gameObject, "GameItemConsumed"));

		CheckDailyChallange();

		UpdateSigns();
	}

	public static bool isEnabled(SignPostType type)
	{
		// With no manager, every sign reads as off, so toggles hide.
		if (Instance == null)
		{
			return false;
		}

		return Instance.enabledSigns.Contains(type);
	}

	public void OnNewDailyChallange()
	{
		UpdateSigns();
	}

	/// <summary>
	/// A Background item lights MapButton in memory only; any other item lights ItemShop and saves
	/// it. Example: one background and one shop item light both signs; an empty list only
	/// rebroadcasts.
	/// </summary>
	public void OnNewItemRewarded()
	{
		if (unlockedItems.Count > 0)
		{
			for (int i = 0; i < unlockedItems.Count; i++)
			{
				var item = GameModule.Instance.GameItemDatabase.GetItem(unlockedItems[i].id);

				if (item.itemType == BaseItem.ItemType.Background)
				{
					//Sign for map
					if (!enabledSigns.Contains(SignPostType.MapButton))
						enabledSigns.Add(SignPostType.MapButton);
				}
				else
				{
					if (!enabledSigns.Contains(SignPostType.ItemShop))
					{
						enabledSigns.Add(SignPostType.ItemShop);
						TogglePlayerPref(SignPostType.ItemShop, true);
					}
				}
			}
		}

		UpdateSigns();

	}

	public void EnterDailyViaSettings()
	{
		// Acts only when the daily sign is lit; SetDailyAsSeen then stamps the day and broadcasts.
		if (enabledSigns.Contains(SignPostType.DailyChallenge))
		{
			enabledSigns.Remove(SignPostType.DailyChallenge);
			TogglePlayerPref(SignPostType.DailyChallenge, false);
			SetDailyAsSeen();
		}
	}

	/// <summary>
	/// The message carries the new screen as an int cast to ScreenType; the character screen checks
	/// the Chest sign again before the item signs are recomputed.
	/// </summary>
	public void OnScreenChanged(Message message)
	{
		isAnimating = false;

		ScreenType screenType = (ScreenType)message.intMessageValue;

		if (screenType == ScreenType.CharacterScreen)
		{
			CheckForNewGames();
		}

		OnNewItemRewarded();

		// With no unseen items, ItemShop is dropped and its pref is written as 0 even if it was
		// not lit.
		if (unlockedItems.Count == 0)
		{
			if (enabledSigns.Contains(SignPostType.ItemShop))
			{
				enabledSigns.Remove(SignPostType.ItemShop);
			}

			TogglePlayerPref(SignPostType.ItemShop, false);

		}

		UpdateSigns();
	}

	/// <summary>
	/// Each SignPostToggle listening for OnSignPostChange runs OnUpdateSign again.
	/// </summary>
	private void UpdateSigns()
	{
		Message m = new Message(gameObject, MessageID.OnSignPostChange);
		MessageManager.SendToListeners(m);
	}

	//Save know enabled/disables options PlayerPrefs
	private void TogglePlayerPref(SignPostType type, bool flag)
	{
		if (!flag)
		{
			PlayerPrefs.SetInt(prefPrefix + type.ToString(), 0);
		}
		else
		{
			PlayerPrefs.SetInt(prefPrefix + type.ToString(), 1);
		}
	}

	private void RestoreFromPlayerPrefs()
	{

		// Each type whose key holds 1 is added; a missing key or a 0 leaves that type off.
		foreach (var s in System.Enum.GetValues(typeof(SignPostType)))
		{
			if (PlayerPrefs.HasKey(prefPrefix + s.ToString()))
			{
				if (PlayerPrefs.GetInt(prefPrefix + s.ToString()) == 1)
				{
					enabledSigns.Add((SignPostType)s);
				}
			}
		}

		if (PlayerPrefs.HasKey(prefPrefix + "_ITEM"))
		{
			string tmpString = PlayerPrefs.GetString(prefPrefix + "_ITEM");

			// Example: "5_WishShop,7_WishShop," splits into two entries plus a trailing empty
			// string, which the check below skips.
			string[] allItems = tmpString.Split(',');

			foreach(string fragment in allItems)
			{
				if (fragment == string.Empty)
				{
					continue;
				}

				// Each fragment is an id followed by a vendor name; the vendor parse ignores case,
				// and a non-numeric id or an unknown name makes Parse throw.
				string[] itemData = fragment.Split('_');

				int id = int.Parse(itemData[0]);
				VendorType vType = (VendorType)System.Enum.Parse(typeof(VendorType), itemData[1],true);
				UnlockeditemData unlockeditem = new UnlockeditemData(id, vType);
				unlockedItems.Add(unlockeditem);
			}
		}
	}

	private void CheckDailyChallange()
	{
		// A claimable reward counts as seen, so the method returns without lighting the sign or
		// broadcasting.
		if (DailyRewardManager.Instance.CanClaimReward())
		{
			hasShowDailyQuestSign = true;
			return;
		}

		if(PlayerPrefs.HasKey(prefPrefix + SignPostType.DailyChallenge + "_HAS_SHOW"))
		{
			hasShowDailyQuestSign = System.Convert.ToBoolean( PlayerPrefs.GetInt(prefPrefix + SignPostType.DailyChallenge + "_HAS_SHOW"));
		}

		if (hasShowDailyQuestSign)
		{
			if (PlayerPrefs.HasKey(prefPrefix + SignPostType.DailyChallenge + "DAY"))
			{
				string date = PlayerPrefs.GetString(prefPrefix + SignPostType.DailyChallenge + "DAY");

				// Stamps are compared as strings of the local date, so any new day clears the seen
				// flag and the sign lights below.
				if (date != System.DateTime.Today.ToString())
				{
					hasShowDailyQuestSign = false;
                    PlayerPrefs.SetInt(prefPrefix + SignPostType.DailyChallenge + "_HAS_SHOW", 0);
				}
			}
		}

		if (!hasShowDailyQuestSign) {
			// Lights the daily marker, then sends a refresh.
			if (!enabledSigns.Contains(SignPostType.DailyChallenge))
			{
				enabledSigns.Add(SignPostType.DailyChallenge);
				TogglePlayerPref(SignPostType.DailyChallenge, true);
			}
			OnNewDailyChallange ();
		}
	}


	//Save todays date (local)
	//Remove from sign list
	//Disable option on pref
	//Save to pref that it's been shown
	private void SetDailyAsSeen()
	{
		hasShowDailyQuestSign = true;

		PlayerPrefs.SetInt(prefPrefix + SignPostType.DailyChallenge + "_HAS_SHOW", 1);
		// CheckDailyChallange compares this stamp with today on the next start.
		PlayerPrefs.SetString(prefPrefix + SignPostType.DailyChallenge + "DAY", System.DateTime.Today.ToString());

		if (enabledSigns.Contains(SignPostType.DailyChallenge))
		{
			enabledSigns.Remove(SignPostType.DailyChallenge);
			TogglePlayerPref(SignPostType.DailyChallenge, false);
		}

		UpdateSigns();
	}

	/// <summary>
	/// Appends without checking for duplicates and saves, but does not broadcast; the signs follow
	/// on the next OnScreenChanged.
	/// </summary>
	public void SetNewUnlockedItems(List<BaseItem> list)
	{
		foreach (var item in list)
		{
			unlockedItems.Add(new UnlockeditemData(item.id16, item.vendorType));
		}

		SaveUnlockedToPrefs();
	}

	public List<UnlockeditemData> GetUnlockedItems()
	{
		return unlockedItems;
	}

	/// <summary>
	/// Removes the first entry with this id and reports whether one existed. Example: id 5 stored
	/// twice returns true on two calls, then false.
	/// </summary>
	public bool IsItemNewUnlock(BaseItem item)
	{
		bool flag = false;
		UnlockeditemData itemToRemove = null;

		foreach (UnlockeditemData data in unlockedItems)
		{
			if (data.id == item.id16)
			{
				  flag = true;
				itemToRemove = data;
				break;
			}
		}

		if (itemToRemove != null)
		{
			unlockedItems.Remove(itemToRemove);
			SaveUnlockedToPrefs();
		}


		return flag;
	}

	public bool VendorHasNewUnlock(VendorType type)
	{
		if (type == VendorType.WishShop)
		{
			return false; //Secret page should not have a sign post
		}
	

		// Any vendor other than WishShop is true when at least one unseen entry has it.
		foreach (UnlockeditemData data in unlockedItems)
		{
			if (data.vendorType == type)
			{
				return true;
			}
		}

		return false;

	}

	/// <summary>
	/// An empty list deletes the key, so RestoreFromPlayerPrefs adds nothing. Otherwise the key is
	/// rewritten for each entry, and the last write holds the full string, e.g.
	/// "5_WishShop,7_WishShop,".
	/// </summary>
	public void SaveUnlockedToPrefs()
	{
		if (unlockedItems.Count == 0)
		{
			PlayerPrefs.DeleteKey(prefPrefix + "_ITEM");
			return;
		}

		string tmpString = string.Empty;

		foreach(UnlockeditemData item in unlockedItems)
		{
			tmpString += item.id.ToString() + "_" + item.vendorType.ToString()  + ",";
			PlayerPrefs.SetString(prefPrefix + "_ITEM", tmpString);
		}
	}

	/// <summary>
	/// Taps count only on the character screen while no animation is running. They set isAnimating, and
	/// only a screen change or the end of TweenGauge clears it.
	/// </summary>
	private void ProcessTapMessage(Message msg)
	{
		if (isAnimating)
		{
			return;
		}
		else
		{
			if (ScreenManager.Instance != null)
			{
				if (ScreenManager.Instance.ActiveScreen._ScreenType == ScreenType.CharacterScreen)
				{
					isAnimating = true;
				}
				else
				{
					return;
				}

			}
			else
			{
				return;
			}
		}
	}

	/// <summary>
	/// Replaces any TweenAlpha on currentTweenGauge with a fresh one set up from gaugeGlowTween and
	/// plays it. After 2.2 seconds it disables the tween and clears isAnimating; it does nothing
	/// when no gauge is set.
	/// </summary>
	IEnumerator TweenGauge()
	{
		if (currentTweenGauge != null)
		{
			TweenAlpha ts = currentTweenGauge.GetComponent<TweenAlpha>();

			if (ts)
			{
				Destroy(ts);
			}

			ts = currentTweenGauge.AddComponent<TweenAlpha>();

			isAnimating = true;
			SetTweenAlphaSettings(ref ts, SignPostTweenType.gaugeGlowTweenAlpha);

			ts.enabled = true;

			ts.PlayForward();

			//Time to be showned 2.2 secondss
			yield return new WaitForSeconds(2.2f);

			ts.enabled = false;
			isAnimating = false;

		}

	}

	/// <summary>
	/// Copies style, range, curve and duration from the predefined component onto the caller's
	/// tween; with no manager, the tween is left unchanged.
	/// </summary>
	public static void SetTweenScaleSettings(ref TweenScale tween, SignPostTweenType tweenType)
	{
		if (Instance == null)
		{
			return;
		}

		TweenScale predifinedTWeen = GetTweenFromAvaiable<TweenScale>(tweenType);
		tween.style = predifinedTWeen.style;
		tween.from = predifinedTWeen.from;
		tween.to = predifinedTWeen.to;
		tween.animationCurve = predifinedTWeen.animationCurve;
		tween.duration = predifinedTWeen.duration;

	}

	public void SetTweenAlphaSettings(ref TweenAlpha tween, SignPostTweenType tweenType)
	{
		TweenAlpha predifinedTWeen = GetTweenFromAvaiable<TweenAlpha>(tweenType);
		tween.style = predifinedTWeen.style;
		tween.from = predifinedTWeen.from;
		tween.to = predifinedTWeen.to;
		tween.animationCurve = predifinedTWeen.animationCurve;
		tween.duration = predifinedTWeen.duration;

	}

	/// <summary>
	/// Returns the T component of the inspector object mapped to the tween type; an unmapped type
	/// logs an error and returns null.
	/// </summary>
	private static T GetTweenFromAvaiable<T>(SignPostTweenType tweenType) where T : MonoBehaviour
	{
		if (Instance == null)
		{
			return null;
		}

		switch (tweenType)
		{
			case SignPostTweenType.defaultTweenScale:
				return Instance.defaultSignPostTween.GetComponent<T>();

			case SignPostTweenType.dailyChallangeTweenScale:
				return Instance.dailyChallangeTween.GetComponent<T>();

			case SignPostTweenType.gaugeTweenScale:
				return Instance.gaugeTween.GetComponent<T>();

			case SignPostTweenType.bookTweenScale:
				return Instance.bookTween.GetComponent<T>();

			case SignPostTweenType.chestTweenScale:
				return Instance.chestTween.GetComponent<T>();

			case SignPostTweenType.gaugeGlowTweenAlpha:
				return Instance.gaugeGlowTween.GetComponent<T>();

			case SignPostTweenType.vendorScreenTweenScale:
				return Instance.vendorScreenTween.GetComponent<T>();

			default:
				DebugLog.Error("Tween type not assigned to any Game Object", DebugType.General);
				return null;
		}

	}



	private void ProcessItemBought (Message m)
	{
		
	}


	/// <summary>
	/// Handler for ItemsGaugeToggle: drops unseen minigame entries in memory and rebroadcasts.
	/// </summary>
	private void ItemsGaugeOpened()
	{
		RemoveMinigamesFromList();

		UpdateSigns();
	}

	private void RemoveMinigamesFromList()
	{
		// Each entry's id is looked up in the item database to read its type.
		unlockedItems.RemoveAll(item => GameModule.Instance.GameItemDatabase.GetItem(item.id).itemType == BaseItem.ItemType.MiniGameObjects);
	}

	/// <summary>
	/// Chest state changes only in memory; unlike ItemShop and DailyChallenge, it is not written to
	/// prefs.
	/// </summary>
	private void EnableChestSign()
	{

		if (!enabledSigns.Contains(SignPostType.Chest))
		{
			enabledSigns.Add(SignPostType.Chest);
		}
	}

	private void DisableChestSign()
	{
		if (enabledSigns.Contains(SignPostType.Chest))
		{
			enabledSigns.Remove(SignPostType.Chest);
		}
	}


	/// <summary>
	/// Chest ends lit if the first item of any owned minigame stack was never used, and off if all
	/// were used. Example: stacks used 3 and 0 times clear it and then light it again.
	/// </summary>
	private void CheckForNewGames()
	{
		GameItemList miniGames = Player.Instance.gameItems.GetItemList(BaseItem.ItemType.MiniGameObjects);

		Dictionary<int, GameItemStack> gameStacks = 	miniGames.gameItemStacks;

		foreach (KeyValuePair<int, GameItemStack> keyvalue in gameStacks)
		{
			GameItemStack stack = keyvalue.Value;
			GameItem g = stack.items[0];

			if (Player.Instance.GetNumTimesItemUsed(g.baseItem.id16) == 0)
			{
				EnableChestSign();
				break;
			}
			else
			{
				DisableChestSign();
			}
		}
	}

	private void GameItemConsumed(Message m)
	{
		CheckForNewGames();
	}

	public bool IsSignpostingBook()
	{
		if (enabledSigns.Contains(SignPostType.StoryBook))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Removes every Background entry and clears MapButton if any is found; i-- keeps the index on
	/// the entry that slid into the removed slot. Example: [bg, bg, shop] leaves [shop].
	/// </summary>
	public void StopSignPostingMap()
	{
		for (int i = 0; i < unlockedItems.Count; i++)
		{
			var item = GameModule.Instance.GameItemDatabase.GetItem(unlockedItems[i].id);

			if (item.itemType == BaseItem.ItemType.Background)
			{
				if (enabledSigns.Contains(SignPostType.MapButton))
					enabledSigns.Remove(SignPostType.MapButton);

				unlockedItems.RemoveAt(i);
				i--;
			}

		}
		SaveUnlockedToPrefs();
	}

	public bool IsSignPostingMap()
	{
		if (enabledSigns.Contains(SignPostType.MapButton))
		{
			return true;
		}
		return false;
	}

}
