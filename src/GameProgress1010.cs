/// <summary>
/// A game in progress as saved: the board (0 empty, else (shapeIndex + 1) + 100 * bombCount),
/// the tray, the score, the bomb counter and the mode it was played in.
/// </summary>
public class GameProgress1010
{
    public int[,] matrix;
    public int bombGenerateCount;
    public BlockData[] blockList;
    public int pointsScored;
    public GameController.GameMode gameMode;

    /// <summary>
    /// Builds a fresh snapshot from the live scene. Empty cells (null tiles) stay 0 because a new
    /// int array starts zeroed.
    /// </summary>
    public static GameProgress1010 GetGameProgress(GameController game)
    {
        Board board = game.board.GetComponent<Board>();
        GameProgress1010 progress = new GameProgress1010();
        // The array is sized from the static Board dimensions, so a saved matrix has the board
        // size in force when it was saved.
        progress.matrix = new int[Board.matrixWidth, Board.matrixHeight];
        for (int x = 0; x < Board.matrixWidth; x++)
        {
            for (int y = 0; y < Board.matrixHeight; y++)
            {
                if (board.tiles[x, y] != null)
                {
                    Tile tile = board.tiles[x, y].GetComponent<Tile>();
                    // The bomb count is added only when isHaveBomb is set. For example, shape 2
                    // carrying a bomb at count 5 stores 3 + 500 = 503, while the same shape
                    // without a bomb stores 3.
                    progress.matrix[x, y] = tile.shapeIndex + 1 + 100 * (tile.isHaveBomb ? tile.bombCount : 0);
                }
            }
        }
        progress.bombGenerateCount = board.bombGenerateCount;
        progress.blockList = CurrentBlockList(game);
        progress.pointsScored = game.pointsScored;
        progress.gameMode = GameController.gameMode;
        return progress;
    }

    /// <summary>
    /// Replaces only the tray on the saved game of the current mode and keeps its stored board,
    /// score and bomb counter. The object returned is the shared saved instance, changed in place.
    /// With nothing saved for this mode, it falls back to a full snapshot.
    /// </summary>
    public static GameProgress1010 GetGameProgressBlockListOnly(GameController game)
    {
        GameProgress1010 progress = ProgressData.GetGameProgress1010();
        if (progress == null)
        {
            return GetGameProgress(game);
        }
        progress.blockList = CurrentBlockList(game);
        return progress;
    }

    static BlockData[] CurrentBlockList(GameController game)
    {
        // Each entry must be a GameObject holding a Block, or the cast or the field reads fail. An
        // empty tray gives an empty array, and the blocks keep their list order.
        System.Collections.ArrayList listBlocks = game.blockList.GetComponent<BlockList>().listBlocks;
        BlockData[] blocks = new BlockData[listBlocks.Count];
        for (int i = 0; i < blocks.Length; i++)
        {
            Block block = ((UnityEngine.GameObject)listBlocks[i]).GetComponent<Block>();
            blocks[i] = new BlockData(block.renderMatrix, block.shapeIndex);
        }
        return blocks;
    }
}
