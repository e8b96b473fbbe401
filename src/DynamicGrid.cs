/*
 * Sizes the grid layout's square cells once at start, based on the size of its own rect.
 */
using UnityEngine.UI;
using UnityEngine;

public class DynamicGrid : MonoBehaviour {

    public int rows;
    public float percentOfCells = 0.8f;

    void Start()
    {
        RectTransform rt = GetComponent<RectTransform>();
        GridLayoutGroup glg = GetComponent<GridLayoutGroup>();

        // Example: height 500 at 0.8 over 4 rows gives 100, and width 600 at 0.8 over
        // constraintCount 3 gives 160, so the cells are 100 square.
        int cellHeight = (int)(rt.rect.height * percentOfCells) / rows;

        int cellWidth = (int)(rt.rect.width * percentOfCells) / glg.constraintCount;

        int minOfCellWidthHeight = Mathf.Min(cellHeight, cellWidth);

        glg.cellSize = new Vector2(minOfCellWidthHeight, minOfCellWidthHeight);

        // With 100-pixel cells, 100 / 24 truncates to 4, so the spacing becomes 16 on both axes.
        int spaceBetweenCells = (int)(minOfCellWidthHeight / (percentOfCells * 30));

        glg.spacing = new Vector2(spaceBetweenCells * 4, spaceBetweenCells * 4);
    }
}
