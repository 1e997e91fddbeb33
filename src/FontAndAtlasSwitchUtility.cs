/*
 * Holds edit-mode inspector settings for switching one NGUI atlas to another, finding references
 * to an atlas, and mapping fonts to replacements; the class itself defines no methods.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class FontAndAtlasSwitchUtility : MonoBehaviour {
	public bool _ReplaceAtlas;
	public UIAtlas _SwitchFromAtlas;
	public UIAtlas _SwitchToAtlas;
	
	public bool searchForRefencesToAtlas;
	public UIAtlas findAtlasReference;
	
	public bool _SwitchFont;
	
	public List<UIFont> _FromFonts;
	public List<UIFont> _ToFonts;
	
	public List<UIFont> _IgnoreFonts;
	
	public bool setFontStyle;
	
	public string ProjectPathFilter = "Prefabs";
	
	private enum FontType {
		Bitmap,
		Reference,
		Dynamic
	}
}
