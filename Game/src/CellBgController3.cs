using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds background tiles for a board from a 0/1 map: cells holding 1 are full, and cells holding
/// 0 get corner and edge details based on their full neighbours.
/// </summary>
public class CellBgController3 : MonoBehaviour
{
	public GameObject prefab;

	public Transform bgLayer;

	public GameController gameController;

	private int[,] calcArray;

	private CellBgController3.GridInfo[,] allGrids;

	private int gridRow;

	private int gridCol;

	private List<GameObject> allGameObjects = new List<GameObject>();

	public void TestGenerateCharBg()
	{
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

	/// <summary>
	/// Order matters: Clear first so tiles never pile up between calls. The map is transposed and
	/// then padded, so mapArr[r, c] ends up at grid x = c + 1, y = r + 1.
	/// </summary>
	public void GenerateByMapArr(int[,] mapArr)
	{
		this.Clear();	// this clears any game objects that have been generated
		int[,] tempCalcArray = this.ConvertArray(mapArr);
		this.allGrids = this.InitArray(tempCalcArray);
		this.GenerateAllGrids();
	}

	/// <summary>
	/// Transposes the map so the first index becomes x. For example, a 3-row by 4-column map
	/// becomes a [4, 3] array.
	/// </summary>
	private int[,] ConvertArray(int[,] mapArr)
	{
		int length = mapArr.GetLength(0);
		int length2 = mapArr.GetLength(1);
		int[,] array = new int[length2, length];
		for (int i = 0; i < length2; i++)
		{
			for (int j = 0; j < length; j++)
			{
				array[i, j] = mapArr[j, i];
			}
		}
		return array;
	}

	private void GenerateAllGrids()
	{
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

	private void GenerateGridItem(CellBgController3.GridInfo gridInfo)
	{
		GameObject gameObject = Object.Instantiate<GameObject>(this.prefab);
		CellBgItem3 component = gameObject.GetComponent<CellBgItem3>();
		component.Init(gridInfo);
		gameObject.transform.SetParent(this.bgLayer);
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = this.GetLocalPos(gridInfo.x, gridInfo.y);
		this.allGameObjects.Add(gameObject);
	}

	/// <summary>
	/// Position comes from basicGrid for the padded coordinate, shifted by a fixed -266 on both x
	/// and y.
	/// </summary>
	private Vector3 GetLocalPos(int x, int y)
	{
		float num = 266f;
		Vector3 b = new Vector3(-num, -num, 0f);
		return this.gameController.basicGrid.GetCell3DPositon(new Vec2(x, y), true) + b;
	}

	/// <summary>
	/// gridRow and gridCol must be set from the padded array before any corner or edge lookup,
	/// because IsSafePos bounds-checks against them.
	/// </summary>
	private CellBgController3.GridInfo[,] InitArray(int[,] mapArr)
	{
		this.calcArray = this.InitDataArray(mapArr);
		if (this.calcArray == null)
		{
			return null;
		}
		this.gridRow = this.calcArray.GetLength(0);
		this.gridCol = this.calcArray.GetLength(1);
		CellBgController3.GridInfo[,] array = new CellBgController3.GridInfo[this.gridRow, this.gridCol];
		for (int i = 0; i < this.gridRow; i++)
		{
			for (int j = 0; j < this.gridCol; j++)
			{
				CellBgController3.GridInfo gridInfo = new CellBgController3.GridInfo();
				gridInfo.x = i;
				gridInfo.y = j;
				int num = this.calcArray[i, j];
				// Only empty cells get neighbour details. A value other than 0 or 1 leaves isFull
				// false and all edges and corners cleared.
				if (num == 0)
				{
					gridInfo.isFull = false;
					gridInfo.topLeft = this.GetCornerMatType(i, j, this.calcArray, CellBgController3.CornerPos.TopLeft);
					gridInfo.topRight = this.GetCornerMatType(i, j, this.calcArray, CellBgController3.CornerPos.TopRight);
					gridInfo.btmLeft = this.GetCornerMatType(i, j, this.calcArray, CellBgController3.CornerPos.BtmLeft);
					gridInfo.btmRight = this.GetCornerMatType(i, j, this.calcArray, CellBgController3.CornerPos.BtmRight);
					gridInfo.hasTop = this.GetEdgeMatType(i, j, this.calcArray, CellBgController3.EdgePos.Top);
					gridInfo.hasBtm = this.GetEdgeMatType(i, j, this.calcArray, CellBgController3.EdgePos.Btm);
					gridInfo.hasLeft = this.GetEdgeMatType(i, j, this.calcArray, CellBgController3.EdgePos.Left);
					gridInfo.hasRight = this.GetEdgeMatType(i, j, this.calcArray, CellBgController3.EdgePos.Right);
				}
				else if (num == 1)
				{
					gridInfo.isFull = true;
				}
				array[i, j] = gridInfo;
			}
		}
		return array;
	}

	/// <summary>
	/// Returns true when the neighbour in that direction is full. Top is y + 1 and Btm is y - 1. A
	/// neighbour outside the grid counts as empty.
	/// </summary>
	private bool GetEdgeMatType(int i, int j, int[,] tempCalcArray, CellBgController3.EdgePos pos)
	{
		bool result = false;
		Vec2 vec = new Vec2(i, j);
		switch (pos)
		{
		case CellBgController3.EdgePos.Top:
			vec.y = j + 1;
			break;
		case CellBgController3.EdgePos.Btm:
			vec.y = j - 1;
			break;
		case CellBgController3.EdgePos.Left:
			vec.x = i - 1;
			break;
		case CellBgController3.EdgePos.Right:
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
	private CellBgController3.CornerDetail GetCornerDetail(int i, int j, int[,] tempCalcArray, CellBgController3.CornerPos pos)
	{
		CellBgController3.CornerDetail cornerDetail = CellBgController3.CornerDetail.None;
		List<Vec2> list = new List<Vec2>();
		switch (pos)
		{
		case CellBgController3.CornerPos.TopLeft:
			// there are three situations: left, top-left, top
			list.Add(new Vec2(i - 1, j));
			list.Add(new Vec2(i - 1, j + 1));
			list.Add(new Vec2(i, j + 1));
			break;
		case CellBgController3.CornerPos.TopRight:
			// there are three situations: right, top-right, top
			list.Add(new Vec2(i + 1, j));
			list.Add(new Vec2(i + 1, j + 1));
			list.Add(new Vec2(i, j + 1));
			break;
		case CellBgController3.CornerPos.BtmLeft:
			// there are three situations: left, btm-left, btm
			list.Add(new Vec2(i - 1, j));
			list.Add(new Vec2(i - 1, j - 1));
			list.Add(new Vec2(i, j - 1));
			break;
		case CellBgController3.CornerPos.BtmRight:
			// there are three situations: right, btm-right, btm
			list.Add(new Vec2(i + 1, j));
			list.Add(new Vec2(i + 1, j - 1));
			list.Add(new Vec2(i, j - 1));
			break;
		}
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
	/// Index 0, 1 and 2 map to flags 1, 2 and 4. Any other index adds nothing.
	/// </summary>
	private CellBgController3.CornerDetail GetCornerDetailType(int i)
	{
		CellBgController3.CornerDetail result = CellBgController3.CornerDetail.None;
		switch (i)
		{
		case 0:
			result = CellBgController3.CornerDetail.HasLeft;
			break;
		case 1:
			result = CellBgController3.CornerDetail.HasTopLeft;
			break;
		case 2:
			result = CellBgController3.CornerDetail.HasTop;
			break;
		}
		return result;
	}

	private CellBgController3.CornerDetail GetCornerMatType(int i, int j, int[,] tempCalcArray, CellBgController3.CornerPos pos)
	{
		CellBgController3.CornerDetail cornerDetail = this.GetCornerDetail(i, j, tempCalcArray, pos);
		return cornerDetail;
	}

	private bool IsSafePos(int i, int j)
	{
		return i >= 0 && i < this.gridRow && j >= 0 && j < this.gridCol;
	}

	/// <summary>
	/// Pads with a one-cell ring of zeros, so a 3x3 map becomes 5x5. Empty border cells then get
	/// edges and corners along the outside of the board, and one tile is created for each of the 25
	/// cells.
	/// </summary>
	private int[,] InitDataArray(int[,] mapArr)
	{
		if (mapArr == null)
		{
			return null;
		}
		int length = mapArr.GetLength(0);
		int length2 = mapArr.GetLength(1);
		int[,] array = new int[length + 2, length2 + 2];
		for (int i = 0; i < length + 2; i++)
		{
			for (int j = 0; j < length2 + 2; j++)
			{
				array[i, j] = 0;
			}
		}
		for (int k = 0; k < length; k++)
		{
			for (int l = 0; l < length2; l++)
			{
				array[k + 1, l + 1] = mapArr[k, l];
			}
		}
		return array;
	}

	/// <summary>
	/// DestroyImmediate removes the tiles now rather than at the end of the frame, so regenerating
	/// in the same frame never sees the old children.
	/// </summary>
	public void Clear()
	{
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

	[System.Flags]
	public enum CornerDetail
	{
		None = 0,
		HasLeft = 1,
		HasTopLeft = 2,
		HasTop = 4
	}

	public class GridInfo
	{
		public bool isFull;

		public int x;

		public int y;

		public CellBgController3.CornerDetail topLeft;

		public CellBgController3.CornerDetail topRight;

		public CellBgController3.CornerDetail btmLeft;

		public CellBgController3.CornerDetail btmRight;

		public bool hasTop;

		public bool hasBtm;

		public bool hasLeft;

		public bool hasRight;
	}
}
