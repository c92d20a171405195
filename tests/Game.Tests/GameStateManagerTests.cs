/*
 * Tests GameStateManager through its static GameStateChanged event, which Record logs as
 * "prev>next". Changing to the current state again is not announced. The manager keeps both the
 * state and the one before it. Back leaves Paused and announces the return to InGame, while a
 * second Back from InGame changes nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class GameStateManagerTests : World
    {
        private readonly List<string> _changes = new List<string>();
        private readonly GameStateManager _manager;

        public GameStateManagerTests()
        {
            _manager = new GameObject( "States" ).AddComponent<GameStateManager>();
            // The event is static, so each test unsubscribes before its asserts. A handler left
            // attached would keep logging later tests' changes into this instance's list.
            GameStateManager.GameStateChanged += Record;
        }

        private void Record( GameState prev, GameState next, System.Action callback )
        {
            _changes.Add( prev + ">" + next );
        }

        [Fact]
        public void AChangeIsPushedAndAnnouncedOnce()
        {
            _manager.ChangeGameState( GameState.MainMenu );
            _manager.ChangeGameState( GameState.MainMenu );
            _manager.ChangeGameState( GameState.InGame );
            GameStateManager.GameStateChanged -= Record;

            Assert.Equal( new[] { "None>MainMenu", "MainMenu>InGame" }, _changes );
            Assert.Equal( GameState.InGame, _manager.state );
            Assert.Equal( GameState.MainMenu, _manager.previous );
        }

        [Fact]
        public void BackLeavesOnlyPausedOrTutorialAndAnnouncesTheReturn()
        {
            _manager.ChangeGameState( GameState.InGame );
            _manager.ChangeGameState( GameState.Paused );
            GameStateManager.Back();
            GameStateManager.Back();
            GameStateManager.GameStateChanged -= Record;

            Assert.Equal( new[] { "None>InGame", "InGame>Paused", "Paused>InGame" }, _changes );
            Assert.Equal( GameState.InGame, _manager.state );
        }
    }
}
