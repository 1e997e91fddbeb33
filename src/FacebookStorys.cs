/*
 * Holds share-story data per StoryType and wraps an entry in FacebookStory, which resolves its
 * text ids through Localization and prefixes the image and media paths with the game download URL.
 * FacebookStorys is the singleton that picks an entry by story type.
 */
using System;

[Serializable]
public class FacebookStoryData
{
	public string linkNameStrID;
	public string linkCaptionStrID;
	public string linkDescriptionStrID;
	public string pictureLink;
	public string mediaSource;
	public string actionName;
	public string actionLink;
	public StoryType storyType;
	
	public int goldReward;
	public int gemReward;
	
	public string reference { get { return storyType.ToString(); } }
}

public class FacebookStory
{
	FacebookStoryData storeyData;
	
	public FacebookStory( FacebookStoryData data )
	{
		storeyData = data;
	}
	
	#region Properties
	public string LinkName { get { return Localization.Get( storeyData.linkNameStrID ); } }
	public string LinkCaption { get { return Localization.Get( storeyData.linkCaptionStrID ); } }
	public string LinkDescription { get { return Localization.Get( storeyData.linkDescriptionStrID ); } }
	public string PictureLink { get { return SystemModule.Instance.GameDownloadURL + "/" + storeyData.pictureLink; } }
	/// <summary>
	/// A null mediaSource gives an empty string rather than a URL built from the base address.
	/// </summary>
	public string MediaSource { get { if (storeyData.mediaSource != null) {return SystemModule.Instance.GameDownloadURL + "/" + storeyData.mediaSource;} return string.Empty;} }
	public string ActionName { get { return storeyData.actionName; } }
	public string ActionLink { get { return storeyData.actionLink; } }
	public string Reference { get { return storeyData.storyType.ToString(); } }
	public int GoldReward { get { return storeyData.goldReward; } }
	public int GemReward { get { return storeyData.gemReward; } }
	#endregion
}



public class FacebookStorys : Singleton<FacebookStorys>
{
	#region Properties
	public FacebookStoryData[] storys = new FacebookStoryData[1];
	#endregion
	
	#region Singleton
	/// <summary>
	/// Hides the base Instance and reads or writes the base's mInstance field directly, cast to
	/// this type.
	/// </summary>
	public static new FacebookStorys Instance
	{
		get { return Singleton<FacebookStorys>.mInstance as FacebookStorys; }
		set { Singleton<FacebookStorys>.mInstance = value; }
	}
	#endregion
	
	#region Getter
	public FacebookStory GetStory( StoryType type )
	{
		// The enum value is the array index, so storys must be ordered by StoryType and hold an
		// entry for each value requested; the default length of 1 covers only value 0.
		FacebookStoryData data = storys[(int)type];
		return new FacebookStory( data );
	}
	#endregion
}
