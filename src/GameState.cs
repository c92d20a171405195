/*
 * Game states, plus the signature for state-change handlers, which get the previous and new states
 * and an optional callback.
 */
using System;

public enum GameState
{
    MainMenu = 0,
    InGame = 1,
    Paused = 2,
    PreGameOver = 3,
    GameOver = 4,
    WorldSelection = 5,
    Config = 6,
    CharaSelection = 7,
    CharaSpin = 8,
    CharaWon = 9,
    Tutorial = 10,
    None = 11
}

public delegate void GameStateChangedDelegate(GameState prevState, GameState newState, Action callback = null);
