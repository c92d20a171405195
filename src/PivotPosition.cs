/// <summary>
/// Nine pivots in row-major order, with value = row*3 + column; for example, MiddleRight is 1*3+2 =
/// 5.
/// </summary>
public enum PivotPosition
{
    TopLeft = 0,
    TopCenter = 1,
    TopRight = 2,
    MiddleLeft = 3,
    MiddleCenter = 4,
    MiddleRight = 5,
    BottomLeft = 6,
    BottomCenter = 7,
    BottomRight = 8
}
