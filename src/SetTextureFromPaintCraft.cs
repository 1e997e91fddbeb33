using UnityEngine;
using PaintCraft.Controllers;

/// <summary>
/// Used on the ugc screen. Shows the canvas' back layer texture and, on a child, its outline texture.
/// </summary>
public class SetTextureFromPaintCraft : MonoBehaviour 
{
	public CanvasController canvasController;

	private UITexture texture;
	private UITexture outline;

	/// <summary>
	/// The outline is optional. It is taken only from the first child's UITexture.
	/// </summary>
	void Awake()
	{
		texture = GetComponent<UITexture>();
		if (transform.childCount > 0)
		{
			outline = transform.GetChild(0).GetComponent<UITexture>();
		}
	}

	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Checked every frame because the canvas may swap its render texture. It is only
		// reassigned when the texture actually changes.
		if (canvasController.BackLayerController.RenderTexture != texture.mainTexture)
		{
			texture.mainTexture = canvasController.BackLayerController.RenderTexture;
		}

		if (outline != null)
		{
			if (canvasController.OutlineTexture != outline.mainTexture)
			{
				outline.mainTexture = canvasController.OutlineTexture;
			}
		}
	}
}
