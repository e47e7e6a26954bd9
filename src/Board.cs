/*
 * Keeps the 10 by 10 grid of background cells and placed tiles, and carries out each move on it.
 * InitBoard builds the cells once and fills tiles from a tutorial layout or a saved encoding. A
 * dragged block's topLeftIndex must hold a cell index before CheckBlockIsValid, the line checks,
 * PlaceSelectedBlockInPosition or SetSelectedBlock read it. SetSelectedBlock moves the block's
 * tiles into tiles, clears the full lines, breaks ice, ticks and adds bombs, and returns the
 * score. highlightedTiles and canClearTiles track the recoloured cells and brightened tiles until
 * they are reset.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The 10x10 board: matrix holds the background cells, tiles the placed tiles (null where empty).
/// Index [x, y]: x is the column from the left, y the row from the top.
/// </summary>
public class Board : MonoBehaviour
{
    /// <summary>
    /// World units per cell. CellLocalPosition and GetTopLeftIndexOfBlock both divide or multiply
    /// by these, so the two stay inverse to each other.
    /// </summary>
    public static float tileWidth = 0.5f;
    public static float tileHeight = 0.5f;
    public static float tileScale = 1f;
    // Length of the clear animation; GameController hides the highlights waitTime - 0.3 s after a drop.
    public static float waitTime = 0.5f;
    public static int matrixWidth = 10;
    public static int matrixHeight = 10;

    public GameController.GameMode gameMode;
    /// <summary>
    /// Counts placements in Bomb mode outside the tutorial. Every fifth one adds a bomb, and Reset
    /// sets it back to 0.
    /// </summary>
    public int bombGenerateCount;

    /// <summary>
    /// Built once by the first InitBoard and kept afterwards. Empty cells in tiles are null.
    /// </summary>
    public GameObject[,] matrix;
    public GameObject[,] tiles;
    /// <summary>
    /// Holds background cells, not tiles, that were tinted to preview a drop. Host reports how many
    /// there are.
    /// </summary>
    public List<GameObject> highlightedTiles = new List<GameObject>();

    public GameObject cellPrefab;
    public GameObject tilePrefab;

    /// <summary>
    /// The largest number of ices one LayIces call lays. Fewer are laid when fewer cells are free.
    /// </summary>
    const int numIces = 12;
    const int bombEveryPlacements = 5;

    /// <summary>
    /// Read from cell [0, 0] when the cells are built. ClearHighlightedTiles restores highlighted
    /// cells to this colour.
    /// </summary>
    Color cellColor;
    // Placed tiles brightened because their line would clear with the dragged block.
    List<GameObject> canClearTiles = new List<GameObject>();

    public void InitBoard(int[,] savedMatrix)
    {
        // Later calls keep the cells and only clear the tiles, ice, highlights and bomb counter.
        if (matrix == null)
        {
            matrix = new GameObject[matrixWidth, matrixHeight];
            tiles = new GameObject[matrixWidth, matrixHeight];
            for (int x = 0; x < matrixWidth; x++)
            {
                for (int y = 0; y < matrixHeight; y++)
                {
                    GameObject cell = Instantiate(cellPrefab);
                    cell.name = "Cell " + x + " - " + y;
                    cell.transform.SetParent(transform);
                    // Cell (0, 0) sits at local (-2.25, 2.25) and cell (9, 9) at (2.25, -2.25), so
                    // the grid is centred on the board.
                    cell.transform.localPosition = CellLocalPosition(x, y);
                    cell.transform.localScale = Vector3.one * tileScale;
                    matrix[x, y] = cell;
                }
            }
            cellColor = matrix[0, 0].GetComponent<SpriteRenderer>().color;
        }
        else
        {
            Reset();
        }

        // A tutorial layout takes the place of any saved matrix.
        if (GameController.instance.isTutorial)
        {
            if (GameController.instance.stepTutorial == 0)
            {
                // The middle tray block dropped at [5, 4] fills [7, 4], [7, 5] and [5..7, 6],
                // completing lines y = 4, 5 and 6 and nothing else.
                for (int x = 0; x < matrixWidth; x++)
                {
                    if (x != 7)
                    {
                        // The row number is passed as the shape index, so all the tiles in one
                        // tutorial row share a shapeIndex.
                        AddTile(x, 4, 4);
                        AddTile(x, 5, 5);
                    }
                    if (x < 5 || x > 7)
                    {
                        AddTile(x, 6, 6);
                    }
                }
            }
            else if (GameController.instance.stepTutorial == 1)
            {
                // The small block from the hat dropped at [4, 2] completes line y = 2.
                for (int x = 0; x < matrixWidth; x++)
                {
                    if (x != 4)
                    {
                        AddTile(x, 2, 2);
                    }
                }
            }
        }
        else if (savedMatrix != null)
        {
            // Saved value: 0 empty, else (shapeIndex + 1) + 100 * bombCount.
            for (int x = 0; x < matrixWidth; x++)
            {
                for (int y = 0; y < matrixHeight; y++)
                {
                    int value = savedMatrix[x, y];
                    if (value != 0)
                    {
                        // For example, 305 gives shapeIndex 305 % 100 - 1 = 4 and bombCount 305 /
                        // 100 = 3. A value of 7 gives shapeIndex 6 and a bomb count of 0.
                        GameObject tile = AddTile(x, y, value % 100 - 1);
                        tile.GetComponent<Tile>().SetHaveBomb(value / 100, false);
                    }
                }
            }
        }
    }

    Vector3 CellLocalPosition(int x, int y)
    {
        return new Vector3((x - (matrixWidth - 1) / 2f) * tileWidth, ((matrixHeight - 1) / 2f - y) * tileHeight, 0f);
    }

    GameObject AddTile(int x, int y, int shapeIndex)
    {
        GameObject tile = Instantiate(tilePrefab);
        tile.GetComponent<Tile>().shapeIndex = shapeIndex;
        ThemeModeController.GetTileObject(tile, shapeIndex);
        PutTileOnCell(tile, x, y);
        return tile;
    }

    void PutTileOnCell(GameObject tile, int x, int y)
    {
        tile.name = "Tile " + x + " - " + y;
        tile.transform.SetParent(transform);
        tile.transform.localPosition = CellLocalPosition(x, y);
        tile.transform.localRotation = Quaternion.identity;
        tile.transform.localScale = Vector3.one * tileScale;
        if (gameMode == GameController.GameMode.DoubleCross)
        {
            // CheckDoubleCrossDots counts the colour groups by these tags.
            tile.tag = "Tile" + (tile.GetComponent<Tile>().shapeIndex % 3);
        }
        // Any tile already in this slot is overwritten without a check, so callers must have found
        // the cell empty first.
        tiles[x, y] = tile;
    }

    public Vector3 GetTopLeftIndexOfBlock(GameObject block)
    {
        Rect rect = block.GetComponent<Block>().getTopLeftTileRect();
        Vector3 local = new Vector3(rect.x + rect.width / 2f, rect.y + rect.height / 2f, 0f) - transform.position;
        // Inverts CellLocalPosition using the centre of the top-left tile. A local x of -2.25
        // gives -4.5 + 5 = 0.5, which floors to column 0.
        int x = Mathf.FloorToInt(local.x / tileWidth + matrixWidth / 2f);
        int y = Mathf.FloorToInt(matrixHeight / 2f - local.y / tileHeight);
        if (x < 0 || y < 0 || x >= matrixWidth || y >= matrixHeight)
        {
            // Marks a point off the board.
            return new Vector3(-1, -1, 0);
        }
        return new Vector3(x, y, 0);
    }

    static bool[,] ShapeOf(GameObject[,] blockMatrix)
    {
        // Both ShapeOf overloads reduce a shape to a bool mask, so CanFillAt serves tray blocks
        // and raw shape data alike. The int overload counts any value of 1 or more as a tile.
        bool[,] shape = new bool[blockMatrix.GetLength(0), blockMatrix.GetLength(1)];
        for (int i = 0; i < shape.GetLength(0); i++)
        {
            for (int j = 0; j < shape.GetLength(1); j++)
            {
                shape[i, j] = blockMatrix[i, j] != null;
            }
        }
        return shape;
    }

    static bool[,] ShapeOf(int[,] data)
    {
        bool[,] shape = new bool[data.GetLength(0), data.GetLength(1)];
        for (int i = 0; i < shape.GetLength(0); i++)
        {
            for (int j = 0; j < shape.GetLength(1); j++)
            {
                shape[i, j] = data[i, j] >= 1;
            }
        }
        return shape;
    }

    bool CanFillAt(bool[,] shape, int x0, int y0)
    {
        for (int i = 0; i < shape.GetLength(0); i++)
        {
            for (int j = 0; j < shape.GetLength(1); j++)
            {
                if (!shape[i, j])
                {
                    continue;
                }
                int x = x0 + i;
                int y = y0 + j;
                // Blank cells of a shape are skipped before this test, so they may lie on occupied
                // or off-board cells.
                if (x < 0 || y < 0 || x >= matrixWidth || y >= matrixHeight || tiles[x, y] != null)
                {
                    return false;
                }
            }
        }
        return true;
    }

    bool CanFillAnywhere(bool[,] shape)
    {
        // Only origins where the shape's whole bounding box fits are tried. A 5 by 1 line has x
        // from 0 to 5 and y from 0 to 9.
        for (int x = 0; x + shape.GetLength(0) <= matrixWidth; x++)
        {
            for (int y = 0; y + shape.GetLength(1) <= matrixHeight; y++)
            {
                if (CanFillAt(shape, x, y))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckBlockIsValid(GameObject block, bool highlight)
    {
        Block blockScript = block.GetComponent<Block>();
        int x0 = (int)blockScript.topLeftIndex.x;
        int y0 = (int)blockScript.topLeftIndex.y;
        bool valid = CanFillAt(ShapeOf(blockScript.matrix), x0, y0);
        if (highlight)
        {
            // Old highlights are removed even when the spot is invalid, so an invalid spot leaves
            // the list empty.
            ClearHighlightedTiles();
            if (valid)
            {
                for (int i = 0; i < blockScript.matrix.GetLength(0); i++)
                {
                    for (int j = 0; j < blockScript.matrix.GetLength(1); j++)
                    {
                        GameObject tile = blockScript.matrix[i, j];
                        if (tile != null)
                        {
                            // The cell shows the tile's colour, half transparent.
                            Color color = tile.GetComponent<SpriteRenderer>().color;
                            color.a = 0.5f;
                            GameObject cell = matrix[x0 + i, y0 + j];
                            cell.GetComponent<SpriteRenderer>().color = color;
                            highlightedTiles.Add(cell);
                        }
                    }
                }
            }
        }
        return valid;
    }

    public void ClearHighlightedTiles()
    {
        foreach (GameObject cell in highlightedTiles)
        {
            cell.GetComponent<SpriteRenderer>().color = cellColor;
        }
        highlightedTiles.Clear();
    }

    /// <summary>
    /// Whether a board line is full, counting the cells the block would cover at (x0, y0). A "row"
    /// fixes the first index x, a "column" the second index y.
    /// </summary>
    bool IsLineFull(bool isRow, int index, Block block, int x0, int y0)
    {
        int length = isRow ? matrixHeight : matrixWidth;
        for (int k = 0; k < length; k++)
        {
            int x = isRow ? index : k;
            int y = isRow ? k : index;
            int i = x - x0;
            int j = y - y0;
            // When block is null, only tiles already placed count. SetSelectedBlock relies on this
            // after the block's tiles are on the board.
            bool covered = block != null && i >= 0 && j >= 0 && i < block.matrix.GetLength(0) && j < block.matrix.GetLength(1) && block.matrix[i, j] != null;
            if (tiles[x, y] == null && !covered)
            {
                return false;
            }
        }
        return true;
    }

    // Board lines the block completes at its topLeftIndex; blockLines gets them in the block's own index.
    int[] CheckBlockFillAnyLines(GameObject block, bool isRow, out int[] blockLines)
    {
        Block blockScript = block.GetComponent<Block>();
        int x0 = (int)blockScript.topLeftIndex.x;
        int y0 = (int)blockScript.topLeftIndex.y;
        List<int> lines = new List<int>();
        List<int> own = new List<int>();
        // Only lines that pass through the block are checked. A 3-wide block at x0 = 5 checks rows
        // 5, 6 and 7 and reports 0 to 2 in blockLines. The block must lie inside the board, as a
        // valid CheckBlockIsValid result confirms.
        for (int k = 0; k < blockScript.matrix.GetLength(isRow ? 0 : 1); k++)
        {
            int index = (isRow ? x0 : y0) + k;
            if (IsLineFull(isRow, index, blockScript, x0, y0))
            {
                lines.Add(index);
                own.Add(k);
            }
        }
        blockLines = own.ToArray();
        return lines.ToArray();
    }

    public int[] CheckBlockFillAnyRows2(GameObject block, out int[] blockRows)
    {
        return CheckBlockFillAnyLines(block, true, out blockRows);
    }

    public int[] CheckBlockFillAnyColumns2(GameObject block, out int[] blockCols)
    {
        return CheckBlockFillAnyLines(block, false, out blockCols);
    }

    /// <summary>
    /// As in IsLineFull, an entry in rows is an x index and an entry in cols is a y index.
    /// </summary>
    public void AddSmileFacesToRowsAndCols(int[] rows, int[] cols)
    {
        foreach (int x in rows)
        {
            for (int y = 0; y < matrixHeight; y++)
            {
                MarkCanClear(tiles[x, y]);
            }
        }
        foreach (int y in cols)
        {
            for (int x = 0; x < matrixWidth; x++)
            {
                MarkCanClear(tiles[x, y]);
            }
        }
    }

    void MarkCanClear(GameObject tile)
    {
        if (tile == null)
        {
            return;
        }
        // AddSmileFace runs on every mark, so a tile where a marked row crosses a marked column
        // gets it twice. The list makes sure the brightening is applied once: a channel of 0.4
        // becomes 0.4 + 0.6 × 0.35 = 0.61.
        tile.GetComponent<Tile>().AddSmileFace();
        if (!canClearTiles.Contains(tile))
        {
            SpriteRenderer sp = tile.GetComponent<SpriteRenderer>();
            sp.color = Color.Lerp(sp.color, Color.white, 0.35f);
            canClearTiles.Add(tile);
        }
    }

    public void RemoveSmileFacesInRowsAndCols()
    {
        foreach (GameObject tile in tiles)
        {
            if (tile != null)
            {
                tile.GetComponent<Tile>().RemoveSmileFace();
            }
        }
    }

    public void HideAllCanClearHighlights()
    {
        foreach (GameObject tile in canClearTiles)
        {
            if (tile != null)
            {
                // Instead of reversing the Lerp, the tile is passed back through
                // ThemeModeController.GetTileObject with its shape index.
                ThemeModeController.GetTileObject(tile, tile.GetComponent<Tile>().shapeIndex);
            }
        }
        canClearTiles.Clear();
    }

    public void PlaceSelectedBlockInPosition(GameObject block)
    {
        Block blockScript = block.GetComponent<Block>();
        Vector3 topLeftCell = matrix[(int)blockScript.topLeftIndex.x, (int)blockScript.topLeftIndex.y].transform.position;
        // For a 3 by 2 block the centre sits 1.5/2 - 0.25 = 0.5 right of and 1.0/2 - 0.25 = 0.25
        // below the top-left cell's centre.
        block.transform.position = topLeftCell + new Vector3(blockScript.blockWidth / 2f - tileWidth / 2f, tileHeight / 2f - blockScript.blockHeight / 2f, 0f);
    }

    /// <summary>
    /// Moves the block's tiles onto the board, clears every full line at once and returns the
    /// points: tiles placed plus 10 * n * (n + 1) / 2 for n lines.
    /// </summary>
    public int SetSelectedBlock(GameObject block, out int numLinesCleared)
    {
        Block blockScript = block.GetComponent<Block>();
        blockScript.SetChildNormalState();
        ClearHighlightedTiles();
        int x0 = (int)blockScript.topLeftIndex.x;
        int y0 = (int)blockScript.topLeftIndex.y;
        int numTiles = 0;
        for (int i = 0; i < blockScript.matrix.GetLength(0); i++)
        {
            for (int j = 0; j < blockScript.matrix.GetLength(1); j++)
            {
                GameObject tile = blockScript.matrix[i, j];
                if (tile != null)
                {
                    // The block's tiles are reparented to the board here, so the block object no
                    // longer holds them.
                    PutTileOnCell(tile, x0 + i, y0 + j);
                    numTiles++;
                }
            }
        }

        // Lines are found over the whole board after placement. A cell in both a full row and a
        // full column is visited once below, so it is cleared once.
        List<int> fullRows = new List<int>();
        for (int x = 0; x < matrixWidth; x++)
        {
            if (IsLineFull(true, x, null, 0, 0))
            {
                fullRows.Add(x);
            }
        }
        List<int> fullCols = new List<int>();
        for (int y = 0; y < matrixHeight; y++)
        {
            if (IsLineFull(false, y, null, 0, 0))
            {
                fullCols.Add(y);
            }
        }

        bool bombCleared = false;
        bool iceBroken = false;
        for (int x = 0; x < matrixWidth; x++)
        {
            for (int y = 0; y < matrixHeight; y++)
            {
                if (!fullRows.Contains(x) && !fullCols.Contains(y))
                {
                    continue;
                }
                GameObject tile = tiles[x, y];
                // The slot is emptied at once, so game-over and all-cleared checks see the cell as
                // free while the tile is still shrinking.
                tiles[x, y] = null;
                Tile tileScript = tile.GetComponent<Tile>();
                bombCleared |= tileScript.isHaveBomb;
                tileScript.SetRemoved();
                // Untagged at once so the DoubleCross count right after the drop skips it.
                tile.tag = "Untagged";
                iTween.ScaleTo(tile, iTween.Hash("scale", Vector3.zero, "time", waitTime,
                    "oncomplete", "DestroyLeavingTile", "oncompletetarget", gameObject, "oncompleteparams", tile));

                // Ice breaks only on cells of cleared lines.
                GameObject ice = ActiveIce(x, y);
                if (ice != null)
                {
                    BreakIce(ice);
                    iceBroken = true;
                }
            }
        }

        // A full row crossing a full column counts as 2 lines.
        numLinesCleared = fullRows.Count + fullCols.Count;
        if (numLinesCleared > 0)
        {
            AudioManager audio = AudioManager.Instance();
            // Three or more lines all use the level-3 clips.
            AudioClip[] clips = numLinesCleared == 1 ? audio.collapseLevel1_1 : numLinesCleared == 2 ? audio.collapseLevel2_1 : audio.collapseLevel3_1;
            if (clips != null && clips.Length > 0)
            {
                AudioManager.PlaySound(clips[Random.Range(0, clips.Length)]);
            }
        }
        if (bombCleared)
        {
            AudioManager.PlaySound(AudioManager.Instance().bombCancel);
        }
        if (iceBroken)
        {
            AudioManager.PlaySound(AudioManager.Instance().iceBroken);
        }

        // A tutorial board is played while the real game is hidden; posting there would tick the
        // hidden game's bombs.
        if (gameMode == GameController.GameMode.Bomb && !GameController.instance.isTutorial)
        {
            bombGenerateCount++;
            // Existing bombs tick first, so a bomb added below starts at its full 9.
            NotificationCenter.DefaultCenter.PostNotification(this, "DecreaseBombCount");
            // Bombs are added on the 5th, 10th, 15th and later placements.
            if (bombGenerateCount % bombEveryPlacements == 0)
            {
                List<Tile> candidates = new List<Tile>();
                foreach (GameObject tile in tiles)
                {
                    if (tile != null && !tile.GetComponent<Tile>().isHaveBomb)
                    {
                        candidates.Add(tile.GetComponent<Tile>());
                    }
                }
                if (candidates.Count > 0)
                {
                    // If every tile already has a bomb, or the board is empty, no bomb is added.
                    candidates[Random.Range(0, candidates.Count)].SetHaveBomb();
                }
            }
        }

        // For example, 4 tiles and 2 lines give 4 + 10 × 2 × 3 / 2 = 34. One line adds 10, and
        // three lines add 60.
        return numTiles + 10 * numLinesCleared * (numLinesCleared + 1) / 2;
    }

    void DestroyLeavingTile(GameObject tile)
    {
        Destroy(tile);
    }

    GameObject ActiveIce(int x, int y)
    {
        Transform ice = matrix[x, y].transform.Find("Ice");
        if (ice != null && ice.gameObject.activeSelf)
        {
            return ice.gameObject;
        }
        return null;
    }

    void BreakIce(GameObject ice)
    {
        // Untagged and hidden at once: the daily win check in the same frame looks for "TileIce".
        ice.tag = "Untagged";
        // Destroy finishes only after the frame, so the deactivation is what ActiveIce and Reset
        // see in the meantime.
        ice.SetActive(false);
        Destroy(ice);
    }

    /// <summary>
    /// A tray block that fits somewhere on the board (in the rotate mode also turned), or null.
    /// </summary>
    public GameObject CheckGameOver()
    {
        // In the rotate mode each block is tried in four orientations, and in every other mode
        // only as it lies.
        int turns = gameMode == GameController.GameMode.CanRotate ? 4 : 1;
        foreach (GameObject blockObject in GameController.instance.blockList.GetComponent<BlockList>().listBlocks)
        {
            GameObject[,] blockMatrix = blockObject.GetComponent<Block>().matrix;
            for (int turn = 0; turn < turns; turn++)
            {
                if (CanFillAnywhere(ShapeOf(blockMatrix)))
                {
                    return blockObject;
                }
                blockMatrix = Block.GetRotateBy90Matrix(blockMatrix);
            }
        }
        return null;
    }

    public bool CheckMatrixCanFillInBoard(int[,] data)
    {
        return CanFillAnywhere(ShapeOf(data));
    }

    public bool CheckIsAllCleared()
    {
        foreach (GameObject tile in tiles)
        {
            if (tile != null)
            {
                return false;
            }
        }
        return true;
    }

    public void RandomIces(float delay)
    {
        // Invoke finds the method by its name string, so LayIces must keep that name.
        Invoke("LayIces", delay);
    }

    void LayIces()
    {
        List<GameObject> freeCells = new List<GameObject>();
        for (int x = 0; x < matrixWidth; x++)
        {
            for (int y = 0; y < matrixHeight; y++)
            {
                // A cell counts as free only when it has no tile and no active ice, so ice is
                // never laid on a tile or stacked on ice.
                if (tiles[x, y] == null && ActiveIce(x, y) == null)
                {
                    freeCells.Add(matrix[x, y]);
                }
            }
        }
        for (int n = 0; n < numIces && freeCells.Count > 0; n++)
        {
            int index = Random.Range(0, freeCells.Count);
            GameObject cell = freeCells[index];
            // Each chosen cell is removed from the list, so no cell gets two ices in one call.
            freeCells.RemoveAt(index);

            GameObject ice = new GameObject("Ice");
            ice.tag = "TileIce";
            SpriteRenderer sp = ice.AddComponent<SpriteRenderer>();
            sp.color = new Color(0.75f, 0.9f, 1f, 0.6f);
            // Drawn over a tile placed on the same cell, so the ice stays visible until broken.
            sp.sortingOrder = 5;
            ice.transform.SetParent(cell.transform);
            ice.transform.localPosition = Vector3.zero;
            // Ice grows from nothing to full size over 0.3 s.
            ice.transform.localScale = Vector3.zero;
            iTween.ScaleTo(ice, iTween.Hash("scale", Vector3.one, "time", 0.3f));
        }
        // The sound plays even when no free cell was found.
        AudioManager.PlaySound(AudioManager.Instance().iceAppear);
    }

    public void Explose()
    {
        AudioManager.PlaySound(AudioManager.Instance().bombExploded);
        Vector3 position = transform.position;
        Vector3 shake = new Vector3(0.1f, 0f, 0f);
        iTween.MoveTo(gameObject, iTween.Hash("position", position + shake, "time", 0.08f));
        // The shake goes right, then left, then back to the stored position, each step lasting
        // 0.08 s and chained by delays of 0, 0.08 and 0.16 s.
        iTween.MoveTo(gameObject, iTween.Hash("position", position - shake, "time", 0.08f, "delay", 0.08f));
        iTween.MoveTo(gameObject, iTween.Hash("position", position, "time", 0.08f, "delay", 0.16f));
        // The game ends one second after the blast with GameOver(true).
        Invoke("GameOverAfterExplosion", 1f);
    }

    void GameOverAfterExplosion()
    {
        GameController.instance.GameOver(true);
    }

    public void FadeOutAllBoard()
    {
        // Only placed tiles fade; the background cells keep their colour.
        SetTilesAlpha(0.3f);
    }

    public void FadeInAllBoard()
    {
        SetTilesAlpha(1f);
    }

    void SetTilesAlpha(float alpha)
    {
        foreach (GameObject tile in tiles)
        {
            if (tile != null)
            {
                SpriteRenderer sp = tile.GetComponent<SpriteRenderer>();
                Color color = sp.color;
                color.a = alpha;
                sp.color = color;
            }
        }
    }

    public void Reset()
    {
        for (int x = 0; x < matrixWidth; x++)
        {
            for (int y = 0; y < matrixHeight; y++)
            {
                if (tiles[x, y] != null)
                {
                    // Destroy is deferred, but the slot is emptied at once so later checks in this
                    // frame see an empty board.
                    Destroy(tiles[x, y]);
                    tiles[x, y] = null;
                }
                GameObject ice = ActiveIce(x, y);
                if (ice != null)
                {
                    BreakIce(ice);
                }
            }
        }
        ClearHighlightedTiles();
        // Brightened tiles are forgotten without being re-skinned, since the loop above has
        // already destroyed them.
        canClearTiles.Clear();
        bombGenerateCount = 0;
    }

    public void UpdateSkin()
    {
        foreach (GameObject tile in tiles)
        {
            if (tile != null)
            {
                // Passes each placed tile back through GetTileObject with its shape index, so a
                // change of theme reaches the tiles already on the board.
                ThemeModeController.GetTileObject(tile, tile.GetComponent<Tile>().shapeIndex);
            }
        }
    }
}
