/*
 * Keeps a static stack of game states, seeded with None, and raises GameStateChanged as (from, to,
 * callback) on every push or pop. ChangeGameState pushes, Back pops only a Paused or Tutorial top,
 * and state and previous read the top two entries, falling back to MainMenu when the stack is
 * missing or empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameStateManager : MonoBehaviour {
	
	public static event GameStateChangedDelegate GameStateChanged;
	
	private static GameStateManager _instance;
	
	public static GameStateManager instance {
		get {
			return _instance;
		}
	}
	
	[SerializeField] GameState _currState;
	private static List<GameState> _stateStack;
		
	public GameState state {
		get {
			if (_stateStack != null && _stateStack.Count > 0) {
				return _stateStack[_stateStack.Count - 1];
			} else {
				return GameState.MainMenu;
			}
		}
	}
	
	public GameState previous {
		get {
			if (_stateStack != null) {
				if (_stateStack.Count > 1) {
					return _stateStack[_stateStack.Count - 2];
				} else if (_stateStack.Count > 0) {
					// With a single entry, previous reports the same state as the top.
					return _stateStack[_stateStack.Count -1];
				} else {
					return GameState.MainMenu;
				}
			} else {
				return GameState.MainMenu;
			}
		}
	}
	
	void Awake() {
		// A second manager destroys only its own component, so the first instance keeps the shared
		// stack.
		if (_instance) {
			Destroy(this);
		} else {
			_instance = this;
			_stateStack = new List<GameState>();
			_stateStack.Add(GameState.None);
		}
	}
	
	public static void Back() {
		if (GameStateChanged != null) {
			if (_stateStack[_stateStack.Count-1] == GameState.Paused || _stateStack[_stateStack.Count - 1] == GameState.Tutorial) {
				GameStateChanged(_stateStack[_stateStack.Count-1], _stateStack[_stateStack.Count-2], null);
				_stateStack.RemoveAt(_stateStack.Count-1);
			}
		}
	}
	
	IEnumerator CheckFPS(float rate) {
		float elapsed = 0;
		float frames = 0;
		float avgFPS = 0;
		while (true) {
			yield return null;
			frames++;
			elapsed += Time.unscaledDeltaTime;
			// Counts over unscaled time, so measuring continues while timeScale is 0; for example
			// 50 frames in 2 seconds gives 25 fps, which selects quality level 0.
			if (elapsed >= rate) {
				avgFPS = frames / elapsed;
				if (avgFPS < 30) {
					if (QualitySettings.GetQualityLevel () != 0) {
						QualitySettings.SetQualityLevel (0);
					}
				} else {
					if (QualitySettings.GetQualityLevel () != 1) {
						QualitySettings.SetQualityLevel (1);
					}
				}
				elapsed = 0;
				frames = 0;
			}
		}
	}
	
	public void ChangeGameState(GameState newState, Action callback = null) {
		// Nothing is pushed while there are no subscribers, and asking for the current top state
		// again is ignored.
		if (GameStateChanged != null)
		if (_stateStack[_stateStack.Count - 1] != newState) {			
			_currState = newState;
			_stateStack.Add(newState);
			GameStateChanged.Invoke(_stateStack[_stateStack.Count - 2], newState, callback);
		}

	}
	
}
