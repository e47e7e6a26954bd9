/*
 * Builds one playable piece from an integer shape grid. RandomBlock creates a child tile for each
 * cell valued 1 or more and stores it in matrix, leaving null for empty cells, while renderMatrix
 * keeps the raw shape values. RotateBy90 permutes both grids together, so cell indices always
 * follow the current rotation. The other methods walk matrix to fade, reskin, count or decorate
 * tiles, and the per-tile loops skip null cells. RandomBlock must run before anything reads
 * matrix.
 */
using UnityEngine;
using UnityEngine.UI;

public class Block : MonoBehaviour
{
	public Color color;
	public int shapeIndex;
	/// <summary>
	/// Shape values indexed the same way as matrix, with the first index as column and the second
	/// as row; RotateBy90 keeps it in step with matrix.
	/// </summary>
	public int[,] renderMatrix;
	public GameObject[,] matrix;
	public float blockWidth;
	public float blockHeight;
	/// <summary>
	/// World position of this block's tray slot; BlockList sets it and tweens the block to it.
	/// </summary>
	public Vector3 posInBlockList;
	public Vector3 topLeftIndex;
	public Button rotateButtonPrefab;
	public Button rotateButton;
	public UnityEngine.Events.UnityAction rotateButtonAction;
	public GameObject tilePrefab;
	/// <summary>
	/// Holds 0, 90, 180 or 270; BlockList turns the sprite to minus this value about z.
	/// </summary>
	public int rotateDegree;

	/// <summary>
	/// x is the column count (first dimension) and y is the row count.
	/// </summary>
	public Vector2 getMatrixSize() {
		return new Vector2 (matrix.GetLength (0), matrix.GetLength (1));
	}
	// Use this for initialization
	void Start ()
	{
	}

	/// <summary>
	/// Tints every existing tile half-transparent white; only the look changes.
	/// </summary>
	public void Disable() {
		for (int i = 0; i < matrix.GetLength (0); i++) {
			for (int j = 0; j < matrix.GetLength (1); j++) {
				if (matrix [i, j] != null) {
					SpriteRenderer spriteRenderer = matrix [i, j].GetComponent<SpriteRenderer> ();
					spriteRenderer.color = new Color (1.0F, 1.0F, 1.0F, 0.5F);
				}
			}
		}
	}
	
	/// <summary>
	/// A non-null shapeMatrix is used with the given shapeIdx; otherwise a random shape is drawn
	/// and its index written into shapeIndex. Tiles are laid out centred on the block's origin,
	/// with column i going right and row j going down.
	/// </summary>
	public void RandomBlock (bool isSmall, int[,] shapeMatrix, int shapeIdx)
	{
		int[,] data = null;
		if (shapeMatrix != null) {
			shapeIndex = shapeIdx;
			data = shapeMatrix;
		} else {
			data = BlockRandomData.getRandomShapeData (isSmall, out shapeIndex);
		}
		renderMatrix = data;
		matrix = new GameObject[data.GetLength (0), data.GetLength (1)];
		blockWidth = matrix.GetLength (0) * Board.tileWidth;
		blockHeight = matrix.GetLength (1) * Board.tileHeight;
		
		// Example: 3 columns with tileWidth 1 gives blockWidth 3 and startX -1.5, so column 0 sits
		// at x = -1.5 + 0.5 = -1 and column 2 at x = 1.
		float startX = -blockWidth / 2;
		float startY = blockHeight / 2;
		for (int i = 0; i < matrix.GetLength (0); i++) {
			for (int j = 0; j < matrix.GetLength (1); j++) {

				if (data [i, j] >= 1) {
					Vector3 position = new Vector3 (startX + Board.tileWidth / 2 + Board.tileWidth * i, startY - Board.tileHeight / 2 - Board.tileWidth * j);
					GameObject tile = Instantiate (tilePrefab, position, gameObject.transform.rotation) as GameObject;
					ThemeModeController.GetTileObject (tile, shapeIndex);
					tile.name = "Block Tile " + i + " - " + j;
					tile.transform.parent = gameObject.transform;
					// Instantiate placed the tile at this vector in world space; after parenting
					// it is assigned again as a local offset from the block.
					tile.transform.localPosition = position;
					tile.transform.localScale = Vector3.one * Board.tileScale;

					// handle matrix
					tile.GetComponent<Tile> ().shapeIndex = shapeIndex;
					matrix [i, j] = tile;
				}
			}
		}
		// The collider is never smaller than six tile widths on either axis. For example, a 2x1
		// block still gets a 6x6 box.
		gameObject.GetComponent<BoxCollider> ().size = new Vector3 (Mathf.Max (blockWidth, Board.tileWidth * 6), Mathf.Max (blockHeight, Board.tileWidth * 6), 0);
	}

	/// <summary>
	/// The new grid swaps dimensions and takes new[i, j] = old[j, row-1-i]. For example, with an
	/// old 3x2 grid (col 3, row 2), new[0,0] = old[0,1] and new[1,0] = old[0,0]. The rotated degree
	/// is returned.
	/// </summary>
	public int RotateBy90() {
		rotateDegree += 90;
		// Wraps at 360 so the angle cycles 0, 90, 180, 270.
		if (rotateDegree == 360) {
			rotateDegree = 0;
		}
		int col = matrix.GetLength (0);
		int row = matrix.GetLength (1);
		GameObject[,] newMatrix = new GameObject[row, col];
		int[,] newRenderMatrix = new int[row, col];
		// Width and height come from the swapped dimensions.
		blockWidth = newMatrix.GetLength (0) * Board.tileWidth;
		blockHeight = newMatrix.GetLength (1) * Board.tileHeight;
		for (int i = 0; i < newMatrix.GetLength (0); i++) {
			for (int j = 0; j < newMatrix.GetLength (1); j++) {
				newMatrix [i, j] = matrix [j, row - 1 - i];
				newRenderMatrix [i, j] = renderMatrix [j, row - 1 - i];
			}
		}
		matrix = newMatrix;
		renderMatrix = newRenderMatrix;
		// After rotation the minimum collider size is five tile widths per axis.
		gameObject.GetComponent<BoxCollider> ().size = new Vector3 (Mathf.Max (blockWidth, Board.tileWidth * 5), Mathf.Max (blockHeight, Board.tileWidth * 5), 0);
		return rotateDegree;
	}

	/// <summary>
	/// Applies the same permutation as RotateBy90 to any grid and returns a new array, leaving
	/// every block's state unchanged.
	/// </summary>
	public static GameObject[,] GetRotateBy90Matrix(GameObject[,] currentMatrix) {
		int col = currentMatrix.GetLength (0);
		int row = currentMatrix.GetLength (1);
		GameObject[,] newMatrix = new GameObject[row, col];
		for (int i = 0; i < newMatrix.GetLength (0); i++) {
			for (int j = 0; j < newMatrix.GetLength (1); j++) {
				newMatrix [i, j] = currentMatrix [j, row - 1 - i];
			}
		}

		return newMatrix;
	}

    /// <summary>
    /// Counts non-null tiles. BlockList uses this count to find the largest block.
    /// </summary>
    public int getPointScrored() {
        int cntScore = 0;
        for (int i = 0; i < matrix.GetLength (0); i++) {
            for (int j = 0; j < matrix.GetLength (1); j++) {
                GameObject tile = matrix [i, j];
                if (tile) {
                    cntScore += 1;
                }
            }
        }

        return cntScore;
    }

	/// <summary>
	/// Re-applies the theme to each tile using the shapeIndex stored on its own Tile component.
	/// </summary>
	public void UpdateSkin() {
		// update skin tiles in block
		for (int i = 0; i < matrix.GetLength (0); i++) {
			for (int j = 0; j < matrix.GetLength (1); j++) {
				GameObject tile = matrix [i, j];
				if (tile) {
					Tile tileScript = tile.GetComponent<Tile> ();
					ThemeModeController.GetTileObject (tile, tileScript.shapeIndex);
				}
			}
		}
	}

	/// <summary>
	/// iTween ping-pongs the scale between its current value and 1.2 times blockHintScale without
	/// end, until StopRunHintAnimation is called.
	/// </summary>
	public void RunHintAnimation(Vector3 blockHintScale) {
		iTween.ScaleTo (gameObject, iTween.Hash ("scale", blockHintScale * 1.2F,
            "delay", 0.2F, "time", 0.3F, "loopType", iTween.LoopType.pingPong, "easeType", iTween.EaseType.easeInOutBack));
	}

	public void StopRunHintAnimation(Vector3 blockHintScale) {
		// Stopping leaves the scale partway through the loop, so it is set back explicitly.
		iTween.Stop (gameObject);
		gameObject.transform.localScale = blockHintScale;
	}

	/// <summary>
	/// The rect is the top-left tile in world space, assuming the block is centred on its
	/// transform. x is its left edge and y is the bottom of the top row.
	/// </summary>
	public Rect getTopLeftTileRect() {
		return new Rect (transform.position.x - blockWidth / 2, transform.position.y + blockHeight / 2 - Board.tileHeight, Board.tileWidth, Board.tileHeight);
	}

	public void SetChildDragState() {
		foreach (Transform child in transform) {
			// Order 99 draws the dragged block's tiles above the rest; SetChildNormalState puts
			// them back to 0. Every child needs a SpriteRenderer.
			child.gameObject.GetComponent<SpriteRenderer> ().sortingOrder = 99;
		}
	}

	public void SetChildNormalState() {
		foreach (Transform child in transform) {
			child.gameObject.GetComponent<SpriteRenderer> ().sortingOrder = 0;
		}
	}
	// Update is called once per frame
	void Update ()
	{
					
	}

	/// <summary>
	/// A non-square grid changes shape when turned. A square grid counts only if it has an empty
	/// cell, so a full 2x2 or 3x3 returns false.
	/// </summary>
	public bool CheckBlockCanRotate() {
		if (matrix.GetLength (0) != matrix.GetLength (1)) {
			return true;
		} else {
			for (int i = 0; i < matrix.GetLength (0); i++) {
				for (int j = 0; j < matrix.GetLength (1); j++) {
					GameObject go = matrix [i, j];
					if (go == null) {
						return true;
					}
				}
			}
		}
		return false;
	}
    
	/// <summary>
	/// rows index the first dimension of matrix and cols the second. Neither array may be null
	/// here.
	/// </summary>
	public void AddSmileFacesToRowsAndCols(int[] rows, int[] cols) {
		foreach (var row in rows) {
			for (int j = 0; j < matrix.GetLength(1); j++) {
				GameObject tileObject = matrix [row, j];
				if (tileObject == null) {
					continue;
				}
				Tile tileScript = tileObject.GetComponent<Tile> ();
				tileScript.AddSmileFace ();
			}
		}
		foreach (var col in cols) {
			for (int i = 0; i < matrix.GetLength(0); i++) {
				GameObject tileObject = matrix [i, col];
				if (tileObject == null) {
					continue;
				}
				Tile tileScript = tileObject.GetComponent<Tile> ();
				tileScript.AddSmileFace ();
			}
		}
	}

	/// <summary>
	/// Same walk as AddSmileFacesToRowsAndCols, but a null rows or cols array is skipped.
	/// </summary>
	public void RemoveSmileFacesInRowsAndCols(int[] rows, int[] cols) {
		if (rows != null) {
			foreach (var row in rows) {
				for (int j = 0; j < matrix.GetLength (1); j++) {
					GameObject tileObject = matrix [row, j];
					if (tileObject == null) {
						continue;
					}
					Tile tileScript = tileObject.GetComponent<Tile> ();
					tileScript.RemoveSmileFace ();
				}
			}
		}
		if (cols != null) {
			foreach (var col in cols) {
				for (int i = 0; i < matrix.GetLength (0); i++) {
					GameObject tileObject = matrix [i, col];
					if (tileObject == null) {
						continue;
					}
					Tile tileScript = tileObject.GetComponent<Tile> ();
					tileScript.RemoveSmileFace ();
				}
			}
		}
	}
}
