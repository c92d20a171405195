using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace GameTests
{
    // The round's rules beyond RoundTests: what lightning takes and gives, a crash into an obstacle,
    // and the game over screen's buttons after the very first game.
    public class RoundRulesTests : World
    {
        private static Play Playing()
        {
            Play play = Play.Returning();
            play.Do( "tap area_tap", "wait 2.6" );
            return play;
        }

        private static Game Game()
        {
            return Object.FindObjectOfType<Game>();
        }

        private static int Nodes()
        {
            return Play.Field<Snake>( Game(), "_theSnake" ).NodeCount;
        }

        [Fact]
        public void LightningCutsTheTailAndPaysOne()
        {
            Play play = Playing();
            while ( !Session.Board().Any( row => row.Contains( 'L' ) ) )
            {
                Assert.True( play.SteerTo( 'F' ) );
            }
            int nodes = Nodes();
            float cash = SnakeStore.instance.FindCurrency( "cash" ).stock;
            Assert.True( play.SteerTo( 'L' ) );
            Assert.Equal( nodes - 1, Nodes() );

            // The coin flies to the money display before it counts.
            play.Do( "wait 3" );
            Assert.Equal( cash + 1f, SnakeStore.instance.FindCurrency( "cash" ).stock );
        }

        [Fact]
        public void ACrashIntoAnObstacleEndsTheRoundWithTheScore()
        {
            Play play = Playing();
            Assert.True( play.SteerTo( 'F' ) );
            Assert.False( play.SteerTo( '#' ) );
            Assert.Equal( 1, Play.Field<int>( Game(), "_deathCause" ) );
            Assert.Equal( "PreGameOver", Play.State );
            play.Do( "wait 8" );

            Assert.Equal( "GameOver", Play.State );
            Assert.Contains( "LastScore: \"1\"", play.Output );
        }

        [Fact]
        public void AfterTheFirstGameHomeIsBlockedAndATapReplays()
        {
            // A first play without the guided tutorial (it runs with the D-pad only): the snake
            // goes down off the board.
            PlayerPrefs.SetInt( "GuiType", 0 );
            Play play = new Play();
            play.Do( "wait 6", "wait 8", "tap bt_home", "wait 1" );
            Assert.DoesNotContain( "no active collider", play.Output );
            Assert.Equal( "GameOver", Play.State );

            play.Do( "tap area_tap", "wait 1" );
            Assert.Equal( "InGame", Play.State );
        }
    }
}
