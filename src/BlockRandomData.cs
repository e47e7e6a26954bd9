using UnityEngine;

/// <summary>
/// The set of shapes dealt to the tray; data[i, j] has i = column, j = row, 1 = tile.
/// </summary>
public class BlockRandomData
{
    static readonly int[][,] shapes = new int[][,]
    {
        // 0: single tile (the only small shape, given by the magic hat)
        new int[,] { { 1 } },
        // 1-4: horizontal lines of 2 to 5
        new int[,] { { 1 }, { 1 } },
        new int[,] { { 1 }, { 1 }, { 1 } },
        new int[,] { { 1 }, { 1 }, { 1 }, { 1 } },
        new int[,] { { 1 }, { 1 }, { 1 }, { 1 }, { 1 } },
        // 5-8: vertical lines of 2 to 5
        new int[,] { { 1, 1 } },
        new int[,] { { 1, 1, 1 } },
        new int[,] { { 1, 1, 1, 1 } },
        new int[,] { { 1, 1, 1, 1, 1 } },
        // 9-10: squares 2x2 and 3x3
        new int[,] { { 1, 1 }, { 1, 1 } },
        new int[,] { { 1, 1, 1 }, { 1, 1, 1 }, { 1, 1, 1 } },
        // 11-14: small corners in their four turns
        new int[,] { { 1, 1 }, { 1, 0 } },
        new int[,] { { 1, 1 }, { 0, 1 } },
        new int[,] { { 0, 1 }, { 1, 1 } },
        new int[,] { { 1, 0 }, { 1, 1 } },
        // 15-18: big corners in their four turns
        new int[,] { { 1, 1, 1 }, { 1, 0, 0 }, { 1, 0, 0 } },
        new int[,] { { 1, 1, 1 }, { 0, 0, 1 }, { 0, 0, 1 } },
        new int[,] { { 0, 0, 1 }, { 0, 0, 1 }, { 1, 1, 1 } },
        new int[,] { { 1, 0, 0 }, { 1, 0, 0 }, { 1, 1, 1 } },
    };

    public static int[,] getRandomShapeData(bool isSmall, out int shapeIndex)
    {
        shapeIndex = isSmall ? 0 : Random.Range(0, shapes.Length);
        return shapes[shapeIndex];
    }
}
