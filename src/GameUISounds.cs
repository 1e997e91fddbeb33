/*
 * Maps each UI and mini-game sound effect identifier to a designer-filled list of clips and picks
 * one entry at random per request. Callers reach the scene's single component through Instance,
 * then call GetAudioClip with a SoundFXs value; a switch routes the value to its list and
 * GetRandom chooses within it. Each entry carries a clip with its own volume and pitch, so a
 * caller gets playback settings rather than a bare clip. Empty lists yield a shared placeholder
 * instead of null, while None and unmapped values yield null.
 */
using UnityEngine;
using System.Collections.Generic;
using WelteTix;

/// <summary>
/// Serializable so each list element can be edited in the inspector; it pairs one clip with the
/// volume and pitch to play it at.
/// </summary>
[System.Serializable]
public class AudioClipInfo
{
	public AudioClip audioClip;
	/// <summary>
	/// Range only limits the inspector slider; code can still assign values outside 0 to 1.
	/// </summary>
	[Range( 0.0f, 1.0f )] 
	public float volume = 1f;
	/// <summary>
	/// The inspector keeps pitch at 0.1 or above; the default of 1 plays the clip at its normal
	/// speed.
	/// </summary>
	[Range( 0.1f, 3.0f )] 
	public float pitch = 1f;
}

public class GameUISounds : Singleton<GameUISounds>
{
	#region enum
	
	/// <summary>
	/// Values are implicit and count up from None at -1, so ButtonClick is 0 and Num ends up equal
	/// to the number of real effects. Inserting a member shifts every later value, which matters
	/// anywhere these are stored as numbers, such as serialized inspector fields.
	/// </summary>
	public enum SoundFXs
	{
		None = -1,
		
		ButtonClick,
		MenuClick,
		CloseWindow,
		ThoughtBubble,
		RewardOut,
		NewReward,
		BonusFoodReward,
		
		// Lily Ladybird Mini Game
		CollectLadybug,
		CollectButterfly,
		CollectBee,
		
		// Tap The Boards Mini Game
		TapTheBoardsPositive,
		TapTheBoardsNegative,
		TapTheBoardsNewPanel,
		
		// Match The Shapes Mini Game
		MatchTheShapesPositive,
		MatchTheShapesPanelReverse,
		MatchTheShapesPanelSelect,
		MatchTheShapesPanelsIn,
		MatchTheShapesPanelsOut,
		
		// Music Box Mini Game
		MusicBoxGold,
		MusicBoxPositive,
		MusicBoxNegative,
		
		// Mini Game Countdown
		MiniGameCountdownLoop,
		MiniGameCountdownEnd,

        JournalTurnPage,
        JournalNewEntry,
		FoodWanted,
		FoodUnwanted,
		FoodEat,
		
		LocationInteraction,

		/// <summary>
		/// Num is a count marker rather than a sound; GetAudioClip has no case for it and logs an
		/// error.
		/// </summary>
		Num
	}
	
	#endregion
	
	#region Audio Variables
	
	// Main Menu/UI
	[Header( "Menu/UI" )]
	public List<AudioClipInfo> audioClipsButtonClick = new List<AudioClipInfo>();
	/// <summary>
	/// This list is served for SoundFXs.MenuClick, even though the names differ.
	/// </summary>
	public List<AudioClipInfo> audioClipsMenuItemClick = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsCloseWindow = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsThoughtBubble = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsRewardOut = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsNewReward = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsBonusFoodReward = new List<AudioClipInfo>();
	
	// Lily Ladybird Mini Game
	[Header( "Lily's Ladybird Mini Game" )]
	public List<AudioClipInfo> audioClipsCollectLadybug = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsCollectButterfly = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsCollectBee = new List<AudioClipInfo>();
	
	// Tap The Boards Mini Game
	[Header( "Tap The Boards Mini Game" )]
	public List<AudioClipInfo> audioClipsTapTheBoardsPositive = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsTapTheBoardsNegative = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsTapTheBoardsNewPanel = new List<AudioClipInfo>();
	
	// Match The Shapes Mini Game
	[Header( "Match The Shapes Mini Game" )]
	public List<AudioClipInfo> audioClipsMatchTheShapesPositive = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsMatchTheShapesPanelReverse = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsMatchTheShapesPanelSelect = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsMatchTheShapesPanelsIn = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsMatchTheShapesPanelsOut = new List<AudioClipInfo>();
	
	// Music Box Mini Game
	[Header( "Music Box Mini Game" )]
	public List<AudioClipInfo> audioClipsMusicBoxGold = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsMusicBoxPositive = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsMusicBoxNegative = new List<AudioClipInfo>();
	
	// Mini Game Countdown
	[Header( "Mini Game Countdown" )]
	public List<AudioClipInfo> audioClipsMiniGameCountdownLoop = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsMiniGameCountdownEnd = new List<AudioClipInfo>();
	
	// Journal
	[Header( "Journal" )]
	public List<AudioClipInfo> audioClipsJournalTurnPage = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsJournalNewEntry = new List<AudioClipInfo>();

	[Header( "Food" )]
	public List<AudioClipInfo> audioClipsFoodWanted = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsFoodUnwanted = new List<AudioClipInfo>();
	public List<AudioClipInfo> audioClipsFoodEat = new List<AudioClipInfo>();

	[Header( "Location Interaction" )]
	public List<AudioClipInfo> audioClipsLocationInteraction = new List<AudioClipInfo>();

	/// <summary>
	/// Shared fallback for any empty list. Its clip is null while volume and pitch keep their
	/// defaults of 1, so a caller that plays it must handle a null clip.
	/// </summary>
	private AudioClipInfo missingAudioClipInfo = new AudioClipInfo();
	
	#endregion

	#region Singleton INSTANCE
    /// <summary>
    /// Both accessors go through the base singleton. Its getter finds the one instance in the scene
    /// or returns null when none exists, and the cast leaves null as null.
    /// </summary>
    public static GameUISounds Instance
    {
        get
        {
            return (GameUISounds)mInstance;
        }
        set
        {
            mInstance = value;
        }
    }  
	
	#endregion

	/// <summary>
	/// Returns null for None and for values that have no case, so callers need a null check before
	/// playing.
	/// </summary>
	public AudioClipInfo GetAudioClip( SoundFXs type )
	{
		switch(type)
		{
		case SoundFXs.None:
			return null;
		case SoundFXs.ButtonClick:
			return GetRandom( audioClipsButtonClick );
		case SoundFXs.MenuClick:
			return GetRandom( audioClipsMenuItemClick );
		case SoundFXs.CloseWindow:
			return GetRandom( audioClipsCloseWindow );
		case SoundFXs.ThoughtBubble:
			return GetRandom( audioClipsThoughtBubble );
		case SoundFXs.RewardOut:
			return GetRandom( audioClipsRewardOut );
		case SoundFXs.NewReward:
			return GetRandom( audioClipsNewReward );
		case SoundFXs.BonusFoodReward:
			return GetRandom(audioClipsBonusFoodReward);
		
		// Lily Ladybird Mini Game
		case SoundFXs.CollectLadybug:
			return GetRandom( audioClipsCollectLadybug );
		case SoundFXs.CollectButterfly:
			return GetRandom( audioClipsCollectButterfly );
		case SoundFXs.CollectBee:
			return GetRandom( audioClipsCollectBee );

		// Tap The Boards Mini Game
		case SoundFXs.TapTheBoardsPositive:
			return GetRandom( audioClipsTapTheBoardsPositive );
		case SoundFXs.TapTheBoardsNegative:
			return GetRandom( audioClipsTapTheBoardsNegative );
		case SoundFXs.TapTheBoardsNewPanel:
			return GetRandom( audioClipsTapTheBoardsNewPanel );
		
		// match the shapes mini game
		case SoundFXs.MatchTheShapesPositive:
			return GetRandom( audioClipsMatchTheShapesPositive );
		case SoundFXs.MatchTheShapesPanelReverse:
			return GetRandom( audioClipsMatchTheShapesPanelReverse );
		case SoundFXs.MatchTheShapesPanelSelect:
			return GetRandom( audioClipsMatchTheShapesPanelSelect );
		case SoundFXs.MatchTheShapesPanelsIn:
			return GetRandom( audioClipsMatchTheShapesPanelsIn );
		case SoundFXs.MatchTheShapesPanelsOut:
			return GetRandom( audioClipsMatchTheShapesPanelsOut );
			
		// music box mini game
		case SoundFXs.MusicBoxGold:
			return GetRandom( audioClipsMusicBoxGold );
		case SoundFXs.MusicBoxPositive:
			return GetRandom( audioClipsMusicBoxPositive );
		case SoundFXs.MusicBoxNegative:
			return GetRandom( audioClipsMusicBoxNegative );
		
		// mini game countdown
		case SoundFXs.MiniGameCountdownLoop:
			return GetRandom( audioClipsMiniGameCountdownLoop );
		case SoundFXs.MiniGameCountdownEnd:
			return GetRandom( audioClipsMiniGameCountdownEnd );
			
        case SoundFXs.JournalTurnPage:
            return GetRandom( audioClipsJournalTurnPage );
        case SoundFXs.JournalNewEntry:
            return GetRandom(audioClipsJournalNewEntry);

		case SoundFXs.FoodWanted:
			return GetRandom(audioClipsFoodWanted);
		case SoundFXs.FoodUnwanted:
			return GetRandom(audioClipsFoodUnwanted);
		case SoundFXs.FoodEat:
			return GetRandom(audioClipsFoodEat);
		case SoundFXs.LocationInteraction:
			return GetRandom(audioClipsLocationInteraction);
		// Reached by Num, or by any integer cast to SoundFXs that is not one of the listed
		// members.
		default:
			Debug.LogError("Unhandled sound fx type");
			return null;
		}
	}

	/// <summary>
	/// Picks uniformly. Integer Random.Range excludes its upper bound, so a list of 3 gives index
	/// 0, 1 or 2.
	/// </summary>
	private AudioClipInfo GetRandom( List<AudioClipInfo> audioClips )
	{
		// An empty list logs an error and returns the placeholder instead of indexing into it,
		// which would throw.
		if (audioClips.Count == 0 ) {
			DebugLog.Error( "GameUISounds is missing any audio", DebugType.Audio);
			return missingAudioClipInfo;
		}
		
		return audioClips[Random.Range(0, audioClips.Count)];
	}
}
