/*
 * Divides mainGridRect, laid in the object's local XZ plane at gridHeight, into square cells of
 * cellSize, draws them as gizmos while selected and maps a cell index to a world position.
 * ProcessGrid derives the cell counts xRes and yRes, which GetCellCount and GetPositionOfCell
 * read, so it must run after any change to the rect or cell size; Awake and DrawGrid call it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GridObjectPlacer : MonoBehaviour {

    public Rect mainGridRect;

    public float gridHeight;
    public float cellSize = 0.3f;
    private int xRes, yRes;



    public int tstCellId = -1;


    [ContextMenu("CreateFromGOScale")]
    public void CreateFromScale()
    {
    }


    public void ProcessGrid()
    {
        // Partial cells are dropped: a width of 1.0 with cellSize 0.3 gives xRes 3, covering only
        // 0.9.
        xRes = Mathf.FloorToInt(mainGridRect.width / cellSize);
        yRes = Mathf.FloorToInt(mainGridRect.height / cellSize);
    }

    private void Awake()
    {
        ProcessGrid();
    }

    [ContextMenu("DrawGrid")]
    public void DrawGrid()
    {
        ProcessGrid();

        //Draw the vertical lines
        for (int x = 0; x <= xRes; x++)
        {
            float xPos = mainGridRect.x + (x * cellSize);
            // Lines stop at the last whole cell rather than at the rect's full height or width.
            float zMaxPos = mainGridRect.y + cellSize * yRes;
            float zMinPos = mainGridRect.y;

            Vector3 start = new Vector3(xPos, gridHeight, zMaxPos);
            start = transform.TransformPoint(start);
            Vector3 end = new Vector3(xPos, gridHeight, zMinPos);
            end = transform.TransformPoint(end);
            Gizmos.DrawLine(start, end);
        }

        //Draw the horizontal lines
        for (int y = 0; y <= yRes; y++)
        {
            float yPos = mainGridRect.y + (y * cellSize);
            float xMinPos = mainGridRect.x;
            float xMaxPos = mainGridRect.x + (cellSize * xRes);

            Vector3 start = new Vector3(xMinPos, gridHeight, yPos);
            start = transform.TransformPoint(start);
            Vector3 end = new Vector3(xMaxPos, gridHeight, yPos);
            end = transform.TransformPoint(end);
            Gizmos.DrawLine(start, end);
        }

        // A non-negative tstCellId marks that cell with a 4-unit vertical line above its center,
        // in world space.
        if (tstCellId >= 0)
        {
            Vector3 tstPos = GetPositionOfCell(tstCellId);
            Gizmos.DrawLine(tstPos, tstPos + new Vector3(0, 4, 0));
        }
        
    }

    void OnDrawGizmosSelected()
    {
        DrawGrid();
    }


    public int GetCellCount() {
        // Counts whole cells only, using the values from the last ProcessGrid call.
        return (xRes * yRes);
    }


    public Vector3 GetPositionOfCell(int id) {
        // Cells are numbered row by row along x: with xRes 3, id 7 gives yId 2 and xId 1. With
        // xRes 0, the integer modulo throws.
        int yId = Mathf.FloorToInt((float)id / xRes);
        int xId = id % xRes;
        // Local offset is from mainGridRect.x/y at gridHeight, as the grid is drawn.
        Vector3 p = new Vector3(mainGridRect.x+xId*cellSize+cellSize/2f, gridHeight, mainGridRect.y+yId*cellSize+cellSize/2f);
        return transform.TransformPoint(p);
    }


}
