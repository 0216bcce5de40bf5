/*
 * Splits the floor's box collider into a floorWidth by floorHeight grid and tracks each cell in a
 * flat array, with 0 for empty and 1 for planted. A left click on the Floor layer is mapped to a
 * cell. On an empty cell, LevelManager is asked to plant at the cell center, and the cell is
 * marked on success; on an occupied cell, the position goes to LevelManager.CleanerPlant. Plants
 * free their cell through PlantDestroy. All cell math runs in the local space of an origin object
 * placed at the collider's lower-left corner.
 */
using UnityEngine;

public class FloorInteractive : MonoBehaviour
{
    public static FloorInteractive instance;

    [SerializeField]
    private int floorWidth;
    [SerializeField]
    private int floorHeight;

    private Transform origin;
    private BoxCollider2D floor;

    private float cellWidth;
    private float cellHeight;
    private int[] cellPosition;

    // Start is called before the first frame update
    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        floor = GetComponent<BoxCollider2D>();

        Initialize();
    }

    private void Initialize()
    {
        // Cell size is collider size divided by cell count, so a floor 9 units wide with 9 columns
        // has cells 1 unit wide.
        cellPosition = new int[floorWidth * floorHeight];
        cellWidth = floor.size.x / floorWidth;
        cellHeight = floor.size.y / floorHeight;

        origin = new GameObject("Floor Origin").transform;
        // The lower-left corner is the bounds center minus half the collider size on each axis.
        float x = floor.bounds.center.x - (floor.size.x / 2);
        float y = floor.bounds.center.y - (floor.size.y / 2);
        origin.position = new Vector3(x, y, 0);
    }

    public void PlantDestroy(Vector3 position)
    {
        int position_1D = CellCalculate(origin.InverseTransformPoint(position));
        cellPosition[position_1D] = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 15f, LayerMask.GetMask("Floor"));

            if (hit.collider != null)
            {
                int position_1D = CellCalculate(origin.InverseTransformPoint(hit.point));

                if (position_1D >= cellPosition.Length)
                {
                    return;
                }
                Vector3 position = PositionCalculate(origin.InverseTransformPoint(hit.point));
                // Sorting order counts down from the grid size, so cell 0 gets 45 in a 9 by 5
                // grid; higher rows get lower orders and draw behind lower ones.
                int plantOrder = floorHeight * floorWidth - position_1D;

                if (cellPosition[position_1D] == 0)
                {
                    bool planted = LevelManager.instance.CreatePlant(position, plantOrder);

                    if (planted)
                    {
                        cellPosition[position_1D] = 1;
                    }
                }
                else if (cellPosition[position_1D] == 1)
                {
                    LevelManager.instance.CleanerPlant(position, plantOrder);
                }
            }
        }
    }

    private int CellCalculate(Vector3 mousePosition)
    {
        // Truncation toward zero, then Abs: a local point at (2.7, 1.3) with 1-unit cells falls in
        // column 2, row 1, which is index 9 × 1 + 2 = 11 on a 9-wide grid.
        int x = Mathf.Abs((int)(mousePosition.x / cellWidth));
        int y = Mathf.Abs((int)(mousePosition.y / cellHeight));
        // A column past the right edge would wrap into the next row, so it is sent past the array.
        if (x >= floorWidth)
        {
            return cellPosition.Length;
        }
        return floorWidth * y + x;
    }

    private Vector3 PositionCalculate(Vector3 mousePosition)
    {
        float x = (int)(mousePosition.x / cellWidth) * cellWidth + (cellWidth / 2);
        float y = (int)(mousePosition.y / cellHeight) * cellHeight + (cellHeight / 2);
        

        Vector3 position = new Vector3(x, y, 0);
        return origin.TransformPoint(position);
    }
}
