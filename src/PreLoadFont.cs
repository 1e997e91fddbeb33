using UnityEngine;

public class PreLoadFont : MonoBehaviour {

	public UIFont font;
	public int[] sizes;
	public string text;

	// Update is called once per frame
	void Update () {
		// Requested every frame so the glyphs stay in the dynamic font texture when it is rebuilt.
		foreach(int size in sizes){
			font.dynamicFont.RequestCharactersInTexture(text,size);
		}
	}
}
