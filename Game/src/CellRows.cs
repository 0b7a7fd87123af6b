/*
 * Groups character buttons under nine row objects so that each button sits beneath the row given
 * by its y coordinate.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class CellRows : MonoBehaviour
{

    private const int TotalRowsCount = 9;

    private List<Transform> cellRows = new List<Transform>();

    // Use this for initialization
    void Start()
    {
        this._createRows();
    }

    // Update is called once per frame
    void Update()
    {

    }


    private void _createRows()
    {
        // Runs only once; AddCell also calls it, so buttons added before Start still find their
        // rows.
        if (this.cellRows.Count == 0)
        {
            // After the reverse, index 0 is the last child created, so row 0 is the last sibling
            // under this transform.
            for (int i = 0; i < TotalRowsCount; i++)
            {
                GameObject gameObject = new GameObject();
                gameObject.transform.SetParent(this.transform, false);
                this.cellRows.Add(gameObject.transform);
            }

            // reverse the result
            this.cellRows.Reverse();
        }
    }

    public void AddCell(CharButton charButton)
    {
        this._createRows();

        int rowIndex = charButton.real_coordinate.y;
        // Reparenting keeps the button's world position; a y outside 0 to 8 throws.
        charButton.transform.SetParent(this.cellRows[rowIndex], true);
    }

}
