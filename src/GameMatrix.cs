/*
 * Codes for what fills a game grid cell, paired with a scene object in GameMatrixData, plus
 * obstacle categories including Any.
 */
using UnityEngine;

internal enum GameObjectCode
{
    Empty = 0,
    SnakeHead = 1,
    SnakeBody = 2,
    Obstacle = 3,
    Food = 4,
    Coin = 5,
    Limit = 6,
    Lightning = 7,
    Bomb = 8,
    MovingCash = 9,
    Ice = 10
}

internal struct GameMatrixData
{
    public GameObjectCode code;
    public GameObject gameObject;
}

public enum ObstacleType
{
    Rock = 0,
    Tree = 1,
    Self = 2,
    Any = 3
}
