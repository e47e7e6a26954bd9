/// <summary>
/// One tray block as saved or dealt: its shape (matrix[column, row], 1 = tile) and its shape index.
/// </summary>
public class BlockData
{
    public int[,] matrix;
    public int blockColor;

    public BlockData(int[,] matrix, int blockColor)
    {
        this.matrix = matrix;
        this.blockColor = blockColor;
    }
}
