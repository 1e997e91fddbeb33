/*
 * Dialog that, each time it is enabled, fills its label with the localized range of unlocked pages
 * and replays its scale and alpha tweens; OnClose deactivates it.
 */
using UnityEngine;


public class StoryBookCompletedPagesDialog : MonoBehaviour 
{
	public UILabel pagesUnlockedLabel;

	void OnEnable()
	{
		// Without a GameModule instance the label and tweens are left untouched.
		if( GameModule.Instance == null )
		{
			return;
		}

		string openedString = Localization.Get("STORY_BOOK_NEW_PAGES_UNLOCKED");

		UnlockedPages unlockedPages =  StoryBookDataManager.Instance.GetCurrentUnlockedPages();
		// Placeholders are replaced with the current group's first and last page, for example 5
		// and 9.
		openedString = openedString.Replace("[PAGE_LOWER]", unlockedPages.PageMin.ToString() );
		openedString = openedString.Replace("[PAGE_UPPER]", unlockedPages.PageMax.ToString() );

		pagesUnlockedLabel.text = openedString;

		// Always want the scale tween to go forward regardless of what it was before.
		var scaleTween = GetComponent< TweenScale >();
		var alphaTween = GetComponent< TweenAlpha >();
		scaleTween.ResetToBeginning();
		alphaTween.ResetToBeginning();

		scaleTween.PlayForward();
		alphaTween.PlayForward();
	}

	public void OnClose()
	{
		// Hide the confirmation dialog.
		NGUITools.SetActive( gameObject, false );
	}
}
