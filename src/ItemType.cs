/// <summary>
/// Item kinds; AnyPowerUp, AnyCash and Any follow the concrete items as grouping values.
/// </summary>
public enum ItemType
{
    Ice = 0,
    Lightning = 1,
    Cash = 2,
    BigCash = 3,
    AnyPowerUp = 4,
    AnyCash = 5,
    Any = 6
}
