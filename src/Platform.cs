/// <summary>
/// Target platforms, numbered from 0, with None as the last value.
/// </summary>
public enum Platform
{
    Android = 0,
    IOS = 1,
    WebGL = 2,
    Windows = 3,
    None = 4

}
