/*
 * Fills this widget's area, minus a border on each side, with an xNum by yNum grid of cell prefab
 * copies. The cells are kept in Cells, indexed [column, row]. SetSize clears the existing children
 * and rebuilds the grid. GetAllCells and DestroyTile walk the same array, and DestroyTile leaves a
 * null slot that GetAllCells skips.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class GridCreator : MonoBehaviour
{
	public GameObject cellPrefab;

	public float borderX;

	public float borderY;

	public float cellSizeFactor = 1f;

	private UIWidget parentWidget;

	[SerializeField]
	private int xNum = 3;

	[SerializeField]
	private int yNum = 3;

	public GameObject[,] Cells
	{
		get;
		private set;
	}

	private void Awake()
	{
		this.parentWidget = base.GetComponent<UIWidget>();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetSize(int x, int y)
	{
		this.xNum = x;
		this.yNum = y;
		this.CreateGrid();
	}

	private void CreateGrid()
	{
		TransformEx.DestroyChildren(base.transform);
		// Example: a 400x300 widget with borders 20 and 10 in a 3x3 grid gives an area of 360x280
		// and cells of 120x93.3. The first centre is (-180,-140) + (60,46.7) = (-120,-93.3), and
		// rows then go upward.
		Vector3 a = new Vector3((float)this.parentWidget.width - this.borderX * 2f, (float)this.parentWidget.height - this.borderY * 2f, 0f);
		Vector3 b = new Vector3(a.x / (float)this.xNum, a.y / (float)this.yNum, 0f);
		Vector3 a2 = new Vector3(-a.x * 0.5f, -a.y * 0.5f, 0f) + b * 0.5f;
		Vector3 localPosition = a2;
		this.Cells = new GameObject[this.xNum, this.yNum];
		for (int i = 0; i < this.yNum; i++)
		{
			for (int j = 0; j < this.xNum; j++)
			{
				this.Cells[j, i] = NGUITools.AddChild(base.gameObject, this.cellPrefab);
				this.Cells[j, i].transform.localPosition = localPosition;
				// The scale makes each cell fill its slot. A prefab 60 wide in a 120-wide slot
				// gets an x scale of 2, which cellSizeFactor then multiplies.
				this.Cells[j, i].transform.localScale = new Vector3(b.x / (float)this.Cells[j, i].GetComponent<UIWidget>().width, b.y / (float)this.Cells[j, i].GetComponent<UIWidget>().height) * this.cellSizeFactor;
				localPosition.x += b.x;
			}
			// x is reset to the first column at the end of each row.
			localPosition.x = a2.x;
			localPosition.y += b.y;
		}
	}

	public List<GameObject> GetAllCells()
	{
		List<GameObject> list = new List<GameObject>();
		if (this.Cells != null)
		{
			for (int i = 0; i < this.yNum; i++)
			{
				for (int j = 0; j < this.xNum; j++)
				{
					if (this.Cells[j, i] != null)
					{
						list.Add(this.Cells[j, i]);
					}
				}
			}
		}
		return list;
	}

	public void DestroyTile(GameObject tile)
	{
		// Expects Cells to have been built by SetSize. It stops after the first match.
		for (int i = 0; i < this.yNum; i++)
		{
			for (int j = 0; j < this.xNum; j++)
			{
				if (tile == this.Cells[j, i])
				{
					UnityEngine.Object.Destroy(this.Cells[j, i]);
					this.Cells[j, i] = null;
					return;
				}
			}
		}
	}
}
