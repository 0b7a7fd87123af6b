/*
 * Builds a background of tiles from a grid of 0/1 cells and gives each empty cell the data it
 * needs to draw borders against its full neighbours. GenerateByMapArr destroys the tiles from the
 * previous call, transposes the input, pads it with a ring of zeros and fills one GridInfo per
 * padded cell. It then instantiates one prefab per cell under bgLayer. InitArray sets calcArray,
 * gridRow and gridCol before the neighbour lookups run, because IsSafePos bounds every lookup by
 * those sizes. A 3×3 map therefore yields 5×5 = 25 tiles.
 */
using System.Collections.Generic;
using UnityEngine;

public class CellBgController3 : MonoBehaviour
{
	public GameObject prefab;

	public Transform bgLayer;

	public GameController gameController;

	private int[,] calcArray;

	private GridInfo[,] allGrids;

	private int gridRow;

	private int gridCol;

	private List<GameObject> allGameObjects = new List<GameObject>();

	public void TestGenerateCharBg()
	{
		// A 3×3 map: after transposing, the first row becomes 0, 0, 1 and the other two rows are
		// all 1s.
		int[,] array = new int[,]
		{
			{
				0,
				1,
				1
			},
			{
				0,
				1,
				1
			},
			{
				1,
				1,
				1
			}
		};
		this.GenerateByMapArr(array);
	}

	public void GenerateByMapArr(int[,] mapArr)
	{
		this.Clear();	// this clears any game objects that have been generated
		// Transposing swaps the axes, so the first index of the working array is the map's column
		// and the second is its row; the Top and Btm lookups step along that second index.
		int[,] tempCalcArray = this.ConvertArray(mapArr);
		this.allGrids = this.InitArray(tempCalcArray);
		this.GenerateAllGrids();
	}

	/// <summary>
	/// Each value moves from [row, col] to [col, row], so a 2×3 input becomes 3×2.
	/// </summary>
	private int[,] ConvertArray(int[,] mapArr)
	{
		int rows = mapArr.GetLength(0);
		int cols = mapArr.GetLength(1);
		int[,] transposed = new int[cols, rows];
		for (int i = 0; i < cols; i++)
		{
			for (int j = 0; j < rows; j++)
			{
				transposed[i, j] = mapArr[j, i];
			}
		}
		return transposed;
	}

	private void GenerateAllGrids()
	{
		// allGrids is null only when InitArray returned null, and then nothing is instantiated.
		if (this.allGrids == null)
		{
			return;
		}
		for (int i = 0; i < this.gridRow; i++)
		{
			for (int j = 0; j < this.gridCol; j++)
			{
				this.GenerateGridItem(this.allGrids[i, j]);
			}
		}
	}

	private void GenerateGridItem(GridInfo gridInfo)
	{
		// Every padded cell gets a tile, full or empty, and receives its GridInfo through
		// CellBgItem3.Init before it is parented.
		GameObject tile = Object.Instantiate(this.prefab);
		CellBgItem3 bgItem = tile.GetComponent<CellBgItem3>();
		bgItem.Init(gridInfo);
		// Scale and position are set after parenting, so both are local to bgLayer wherever the
		// instance was created.
		tile.transform.SetParent(this.bgLayer);
		tile.transform.localScale = Vector3.one;
		tile.transform.localPosition = this.GetLocalPos(gridInfo.x, gridInfo.y);
		this.allGameObjects.Add(tile);
	}

	private Vector3 GetLocalPos(int x, int y)
	{
		// x and y are padded indices, so index 0 is the ring just outside the map; the grid's
		// position is then shifted by -266 on x and y.
		float offset = 266f;
		Vector3 shift = new Vector3(-offset, -offset, 0f);
		return this.gameController.basicGrid.GetCell3DPosition(new Vec2(x, y), true) + shift;
	}

	private GridInfo[,] InitArray(int[,] mapArr)
	{
		// The zero border gives every map cell all eight neighbours inside the array; only the
		// border cells' outward neighbours fail IsSafePos and count as empty.
		this.calcArray = this.InitDataArray(mapArr);
		if (this.calcArray == null)
		{
			return null;
		}
		// These must be set before the loop, because IsSafePos reads them during the corner and
		// edge lookups.
		this.gridRow = this.calcArray.GetLength(0);
		this.gridCol = this.calcArray.GetLength(1);
		GridInfo[,] grids = new GridInfo[this.gridRow, this.gridCol];
		for (int i = 0; i < this.gridRow; i++)
		{
			for (int j = 0; j < this.gridCol; j++)
			{
				GridInfo gridInfo = new GridInfo();
				gridInfo.x = i;
				gridInfo.y = j;
				int cell = this.calcArray[i, j];
				// Only empty cells get border data, recording which adjacent cells are full; a
				// value other than 0 or 1 leaves every field at its default, like an empty cell
				// with no full neighbours.
				if (cell == 0)
				{
					gridInfo.isFull = false;
					gridInfo.topLeft = this.GetCornerMatType(i, j, this.calcArray, CornerPos.TopLeft);
					gridInfo.topRight = this.GetCornerMatType(i, j, this.calcArray, CornerPos.TopRight);
					gridInfo.btmLeft = this.GetCornerMatType(i, j, this.calcArray, CornerPos.BtmLeft);
					gridInfo.btmRight = this.GetCornerMatType(i, j, this.calcArray, CornerPos.BtmRight);
					gridInfo.hasTop = this.GetEdgeMatType(i, j, this.calcArray, EdgePos.Top);
					gridInfo.hasBtm = this.GetEdgeMatType(i, j, this.calcArray, EdgePos.Btm);
					gridInfo.hasLeft = this.GetEdgeMatType(i, j, this.calcArray, EdgePos.Left);
					gridInfo.hasRight = this.GetEdgeMatType(i, j, this.calcArray, EdgePos.Right);
				}
				else if (cell == 1)
				{
					gridInfo.isFull = true;
				}
				grids[i, j] = gridInfo;
			}
		}
		return grids;
	}

	/// <summary>
	/// True when the one neighbour on that side is in range and exactly 1; for example, at (2, 3)
	/// Top checks (2, 4) and Left checks (1, 3).
	/// </summary>
	private bool GetEdgeMatType(int i, int j, int[,] tempCalcArray, EdgePos pos)
	{
		bool result = false;
		Vec2 vec = new Vec2(i, j);
		switch (pos)
		{
		case EdgePos.Top:
			vec.y = j + 1;
			break;
		case EdgePos.Btm:
			vec.y = j - 1;
			break;
		case EdgePos.Left:
			vec.x = i - 1;
			break;
		case EdgePos.Right:
			vec.x = i + 1;
			break;
		}
		if (this.IsSafePos(vec.x, vec.y) && tempCalcArray[vec.x, vec.y] == 1)
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Checks three neighbours in a fixed order, and each one's index picks its flag: index 0 is the
	/// side neighbour (HasLeft), 1 the diagonal (HasTopLeft) and 2 the vertical one (HasTop), so flag
	/// names follow position in the list, not direction. For example, left and top full with the
	/// diagonal empty gives HasLeft | HasTop = 5.
	/// </summary>
	private CornerDetail GetCornerDetail(int i, int j, int[,] tempCalcArray, CornerPos pos)
	{
		CornerDetail cornerDetail = CornerDetail.None;
		List<Vec2> list = new List<Vec2>();
		switch (pos)
		{
		case CornerPos.TopLeft:
			// there are three situations: left, top-left, top
			list.Add(new Vec2(i - 1, j));
			list.Add(new Vec2(i - 1, j + 1));
			list.Add(new Vec2(i, j + 1));
			break;
		case CornerPos.TopRight:
			// there are three situations: right, top-right, top
			list.Add(new Vec2(i + 1, j));
			list.Add(new Vec2(i + 1, j + 1));
			list.Add(new Vec2(i, j + 1));
			break;
		case CornerPos.BtmLeft:
			// there are three situations: left, btm-left, btm
			list.Add(new Vec2(i - 1, j));
			list.Add(new Vec2(i - 1, j - 1));
			list.Add(new Vec2(i, j - 1));
			break;
		case CornerPos.BtmRight:
			// there are three situations: right, btm-right, btm
			list.Add(new Vec2(i + 1, j));
			list.Add(new Vec2(i + 1, j - 1));
			list.Add(new Vec2(i, j - 1));
			break;
		}
		// Each full neighbour adds its own bit, so a corner value ranges from 0 to 7; out-of-range
		// neighbours add nothing.
		int count = list.Count;
		for (int k = 0; k < count; k++)
		{
			if (this.IsSafePos(list[k].x, list[k].y) && tempCalcArray[list[k].x, list[k].y] == 1)
			{
				cornerDetail |= this.GetCornerDetailType(k);
			}
		}
		return cornerDetail;
	}

	/// <summary>
	/// Any index other than 0, 1 or 2 gives None.
	/// </summary>
	private CornerDetail GetCornerDetailType(int i)
	{
		CornerDetail result = CornerDetail.None;
		switch (i)
		{
		case 0:
			result = CornerDetail.HasLeft;
			break;
		case 1:
			result = CornerDetail.HasTopLeft;
			break;
		case 2:
			result = CornerDetail.HasTop;
			break;
		}
		return result;
	}

	private CornerDetail GetCornerMatType(int i, int j, int[,] tempCalcArray, CornerPos pos)
	{
		return this.GetCornerDetail(i, j, tempCalcArray, pos);
	}

	/// <summary>
	/// Bounds are those of the padded array, taken from gridRow and gridCol as set by the last
	/// InitArray call.
	/// </summary>
	private bool IsSafePos(int i, int j)
	{
		return i >= 0 && i < this.gridRow && j >= 0 && j < this.gridCol;
	}

	private int[,] InitDataArray(int[,] mapArr)
	{
		if (mapArr == null)
		{
			return null;
		}
		int rows = mapArr.GetLength(0);
		int cols = mapArr.GetLength(1);
		// The array is padded by one cell on every side; the border stays 0, and map cell [k, l]
		// lands at [k + 1, l + 1].
		int[,] padded = new int[rows + 2, cols + 2];
		for (int i = 0; i < rows + 2; i++)
		{
			for (int j = 0; j < cols + 2; j++)
			{
				padded[i, j] = 0;
			}
		}
		for (int k = 0; k < rows; k++)
		{
			for (int l = 0; l < cols; l++)
			{
				padded[k + 1, l + 1] = mapArr[k, l];
			}
		}
		return padded;
	}

	public void Clear()
	{
		// DestroyImmediate removes each tile at once rather than at the end of the frame, so old
		// tiles are gone before GenerateByMapArr builds new ones; the list ends empty.
		while (this.allGameObjects.Count > 0)
		{
			Object.DestroyImmediate(this.allGameObjects[0]);
			this.allGameObjects.RemoveAt(0);
		}
	}

	public enum EdgePos
	{
		Top,
		Btm,
		Left,
		Right
	}

	public enum CornerPos
	{
		TopLeft,
		TopRight,
		BtmLeft,
		BtmRight
	}

	/// <summary>
	/// A flags enum, so corner bits combine; HasLeft, HasTopLeft and HasTop belong to neighbour
	/// list positions 0, 1 and 2.
	/// </summary>
	[System.Flags]
	public enum CornerDetail
	{
		None = 0,
		HasLeft = 1,
		HasTopLeft = 2,
		HasTop = 4
	}

	/// <summary>
	/// Per-cell result of InitArray: x and y are indices in the padded array, and the corner and
	/// edge fields are filled only for empty cells.
	/// </summary>
	public class GridInfo
	{
		public bool isFull;

		public int x;

		public int y;

		public CornerDetail topLeft;

		public CornerDetail topRight;

		public CornerDetail btmLeft;

		public CornerDetail btmRight;

		public bool hasTop;

		public bool hasBtm;

		public bool hasLeft;

		public bool hasRight;
	}
}
