using UnityEngine;
using System.Collections.Generic;

// This script is for a NGUI label. Just attach this script to a gameobject with a label on it and it will animate the text's letters bouncing up and down in a sine wave.
// Just change the values below in order to get different sine wave effect.

[RequireComponent(typeof(UILabel))]
public class NGUITextBounce : MonoBehaviour 
{
	
	public float BounceHeight = 20f; // Height of the sine path.
	public float BounceRate = 3f; // Rate of the sine wave. Larger value means a higher frequency(higher rate to the left) and lower(smaller value) for the lower frequency.
	public float BounceSync = -.5f; // To increase spaces between peaks. Set bigger value for a farther distance, smaller value for a closer distance and negative to reverse.

	
	/// <summary>
	/// The real label stays disabled. One child label per character is drawn instead and moved each
	/// frame.
	/// </summary>
	private UILabel SourceLabel;
	private List<LetterData> lettersCache = new List<LetterData>();
	private LetterData[] letters;
	/// <summary>
	/// A hash of the last laid-out text, so a change of text rebuilds the letters in Update.
	/// </summary>
	private int lastHash = -1;
	private UILabel offScreenLabel;

	void Start()
	{
		SourceLabel = GetComponent<UILabel>();
		
		SourceLabel.enabled = false;
		
		ReplaceLabel();
	}
	
	/// <summary>
	/// Lays out each character with the source label's font settings so the letters line up like
	/// the original text, starting at minus half the label width because each letter is pivoted
	/// left.
	/// </summary>
	void ReplaceLabel()
	{
		// don't use a label, use it directly on NGUIText

		SourceLabel.ProcessText();
		
		NGUIText.dynamicFont = SourceLabel.bitmapFont.dynamicFont;
		NGUIText.fontStyle = SourceLabel.bitmapFont.dynamicFontStyle;
		NGUIText.fontSize = SourceLabel.fontSize;
		NGUIText.spacingX = SourceLabel.spacingX;
		NGUIText.Prepare( SourceLabel.text );
		NGUIText.Update( true ); // text has to be updated in NGUITexts for this to work

		int prevChar = 0;
		int charNum = 0;
		
		Vector3 currPosition = Vector3.zero;
		
		currPosition.x = -SourceLabel.width*0.5f;
		
		ClearLetters();

		letters = new LetterData[SourceLabel.text.Length];

		// initialize
		for( int i=0; i < SourceLabel.text.Length; i++ )
		{
			LetterData ld = GetLetter();
			letters[i] = ld;
			
			charNum = SourceLabel.text[i];
			
			// The previous character is passed in so that kerning between the pair is counted in
			// the advance.
			float width = NGUIText.GetGlyphWidth( charNum, prevChar );
			
			ld.initPos = currPosition;
			
			currPosition.x += width;
			
			prevChar = charNum;
		}
		
		// initialize
		for( int i=0; i < SourceLabel.text.Length; i++ )
		{
			LetterData ld = letters[i];
			
			UILabel l = ld.label;
			l.name = "Letter_" + i;
			l.pivot = UIWidget.Pivot.Left;
			l.keepCrispWhenShrunk = UILabel.Crispness.OnDesktop;
			l.overflowMethod = UILabel.Overflow.ResizeFreely;
			
			l.depth = SourceLabel.depth;
			l.bitmapFont = SourceLabel.bitmapFont;
			l.fontSize = SourceLabel.fontSize;
			l.fontStyle = SourceLabel.fontStyle;
			l.effectColor = SourceLabel.effectColor;
			l.effectDistance = SourceLabel.effectDistance;
			l.effectStyle = SourceLabel.effectStyle;
			l.color = SourceLabel.color;
			l.gradientBottom = SourceLabel.gradientBottom;
			l.gradientTop = SourceLabel.gradientTop;
			l.applyGradient = SourceLabel.applyGradient;
			
			l.text = SourceLabel.text[i].ToString();
			l.transform.localPosition = ld.initPos;
		}
		
		lastHash = SourceLabel.text.GetHashCode();
		
		// we're done, hide original label
		SourceLabel.enabled = false;
			
	}

	/// <summary>
	/// Letters are only deactivated, not destroyed, so GetLetter can reuse them when the text
	/// changes.
	/// </summary>
	void ClearLetters()
	{
		foreach( LetterData ld in lettersCache )
		{
			NGUITools.SetActive( ld.label.gameObject, false );
		}
	}

	/// <summary>
	/// Returns the first inactive cached letter, or creates a new child label and caches it when
	/// all are in use.
	/// </summary>
	LetterData GetLetter()
	{
		foreach( LetterData ld in lettersCache )
		{
			if( !NGUITools.GetActive( ld.label.gameObject ) )
			{
				NGUITools.SetActive( ld.label.gameObject, true );
				ld.initPos = Vector3.zero;
				return ld;
			}
		}
		
		LetterData data = new LetterData();
		
		GameObject objNew = NGUITools.AddChild( this.gameObject );
		data.label = objNew.AddComponent<UILabel>();
		data.initPos = Vector3.zero;
		lettersCache.Add(data);
		return data;
	}

	void Update()
	{
		// if we changed our text, reinit letters
		if( lastHash != SourceLabel.text.GetHashCode() )
		{
			ReplaceLabel();
		}


		// bounce them
		int i=0;
		foreach(LetterData ld in letters)
		{
			Vector3 offset = ld.initPos;
			
			// Each letter's phase is shifted by i*BounceSync. With the default -0.5 the wave moves
			// along the text.
			float v = Time.time*BounceRate + i*BounceSync;
			
			offset.y += Mathf.Sin(v)*BounceHeight;
					
			// Abs folds the downward half of the sine up, so letters only bounce above the
			// baseline, like a ball on a floor.
			offset.y = Mathf.Abs(offset.y);
	
			// apply offset
			ld.label.transform.localPosition = offset;
			
			i++;
		}
	}
	
	public class LetterData
	{
		public UILabel label;
		public Vector3 initPos;
	}
}
