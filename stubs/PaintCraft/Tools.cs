// Stand-in for PaintCraft's drawing tools (PaintCraft.Tools.Brush, LineConfig, PointColor): painting is not rebuilt; the line keeps the brush, size, colour and stamp texture it is given.
using UnityEngine;

namespace PaintCraft.Tools
{
	public class Brush : ScriptableObject
	{
	}

	public class PointColor
	{
		public Color Color { get; set; }
	}

	public class LineConfig : MonoBehaviour
	{
		public Brush Brush;
		public float Scale = 1f;
		public PointColor Color = new PointColor();
		public Texture Texture;
	}
}
