using UnityEngine;

/// <summary>
/// One background tile: its "Full" child for a full cell, else the edge and corner children that
/// its GridInfo names.
/// </summary>
public class CellBgItem3 : MonoBehaviour
{
    public CellBgController3.GridInfo info;

    public void Init(CellBgController3.GridInfo gridInfo)
    {
        this.info = gridInfo;
        Show("Full", gridInfo.isFull);
        Show("Top", gridInfo.hasTop);
        Show("Btm", gridInfo.hasBtm);
        Show("Left", gridInfo.hasLeft);
        Show("Right", gridInfo.hasRight);
        Show("TopLeft", gridInfo.topLeft != CellBgController3.CornerDetail.None);
        Show("TopRight", gridInfo.topRight != CellBgController3.CornerDetail.None);
        Show("BtmLeft", gridInfo.btmLeft != CellBgController3.CornerDetail.None);
        Show("BtmRight", gridInfo.btmRight != CellBgController3.CornerDetail.None);
    }

    private void Show(string piece, bool show)
    {
        Transform child = transform.Find(piece);
        if (child != null)
        {
            child.gameObject.SetActive(show);
        }
    }
}
