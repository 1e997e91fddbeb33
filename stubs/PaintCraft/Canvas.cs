// Stand-in for PaintCraft's canvas (PaintCraft.Controllers.CanvasController, BackLayerController, PaintCraft.Canvas.Configs.ColoringPageConfig): nothing is drawn; the canvas keeps its page and the strokes it is given, so undo and clear work on them.
using System.Collections.Generic;
using UnityEngine;
using PaintCraft.Tools;

namespace PaintCraft.Canvas.Configs
{
	public class ColoringPageConfig : ScriptableObject
	{
		public string UniqueId;
		public bool SaveAsPNG;
		public string startImagePath;
	}
}

namespace PaintCraft.Controllers
{
	using PaintCraft.Canvas.Configs;

	public class BackLayerController : MonoBehaviour
	{
		public RenderTexture RenderTexture { get; set; }
	}

	public class CanvasController : MonoBehaviour
	{
		// One stroke as drawn: the line's brush, size, colour and stamp texture at the time.
		public class Stroke
		{
			public Brush Brush;
			public float Scale;
			public Color Color;
			public Texture Texture;
		}

		private readonly List<Stroke> strokes = new List<Stroke>();
		private BackLayerController backLayerController;
		private ColoringPageConfig pageConfig;

		public Texture OutlineTexture { get; set; }

		// The canvas is screen sized, PaintCraft's default canvas size.
		public Vector2 RenderTextureSize { get; set; }

		public BackLayerController BackLayerController
		{
			get
			{
				if (backLayerController == null)
				{
					backLayerController = GetComponent<BackLayerController>();
					if (backLayerController == null)
					{
						backLayerController = gameObject.AddComponent<BackLayerController>();
					}
				}
				return backLayerController;
			}
			set
			{
				backLayerController = value;
			}
		}

		private void Awake()
		{
			RenderTextureSize = new Vector2(Screen.width, Screen.height);
		}

		// A new page starts blank on a fresh back layer.
		public void SetActivePageConfig(ColoringPageConfig pageConfig)
		{
			this.pageConfig = pageConfig;
			strokes.Clear();
			BackLayerController.RenderTexture = new RenderTexture((int)RenderTextureSize.x, (int)RenderTextureSize.y, 0);
		}

		public void Undo()
		{
			if (strokes.Count > 0)
			{
				strokes.RemoveAt(strokes.Count - 1);
			}
		}

		public void ClearCanvas()
		{
			strokes.Clear();
		}

		// Stand-in only, for tests: draws one stroke with the line's current brush, size, colour and stamp texture.
		public void StandInDraw(LineConfig line)
		{
			Stroke stroke = new Stroke();
			stroke.Brush = line.Brush;
			stroke.Scale = line.Scale;
			stroke.Color = line.Color.Color;
			stroke.Texture = line.Texture;
			strokes.Add(stroke);
		}

		// Stand-in only, for tests: the strokes on the canvas, oldest first.
		public IList<Stroke> StandInStrokes
		{
			get
			{
				return strokes.AsReadOnly();
			}
		}

		// Stand-in only, for tests: the page set by SetActivePageConfig.
		public ColoringPageConfig StandInPageConfig
		{
			get
			{
				return pageConfig;
			}
		}
	}
}
