/*
 * Shared declarations: a variadic button callback delegate, serializable camera placement
 * settings, and numeric codes for configuration buttons.
 */
using UnityEngine;

public delegate void ButtonAction(params object[] args);

[System.Serializable]
public struct CameraSettings
{
    public Vector3 position;
    public Vector3 eulerRotation;
    public float size;
    public bool follow;
    public bool followRotation;
}

public enum ConfigButtonCode
{
    HUD1 = 0,
    HUD2 = 1,
    HUD3 = 2,
    Camera = 3,
    Sound = 4,
    Language = 5
}
