/*
 * Drives the game scene through Play to check a round from boot to crash. Each test boots a
 * returning player with Play.Returning, taps area_tap to start, waits out the countdown and steers
 * with SteerTo. It then checks Play.State, the text log in play.Output, the snake's node count and
 * the store's cash. The node count is read from Game's private _theSnake field by name.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class RoundTests : World
    {
        /// <summary>
        /// Play.Field looks the field up by its name, so renaming _theSnake in Game breaks every
        /// test that counts nodes.
        /// </summary>
        private static int Nodes()
        {
            return Play.Field<Snake>( Object.FindObjectOfType<Game>(), "_theSnake" ).NodeCount;
        }

        [Fact]
        public void TheBootEndsOnTheMainMenu()
        {
            Play play = Play.Returning();
            Assert.Contains( "scene: Game", play.Output );
            Assert.Equal( "MainMenu", Play.State );
        }

        [Fact]
        public void AGameStartsWithACountdown()
        {
            Play play = Play.Returning();
            // Both "3" and "1" must appear in the log within the two-second wait, and the new
            // snake starts with three nodes.
            play.Do( "tap area_tap", "wait 2" );

            Assert.Equal( "InGame", Play.State );
            Assert.Contains( "text InGameUI/Countdown: \"3\"", play.Output );
            Assert.Contains( "text InGameUI/Countdown: \"1\"", play.Output );
            Assert.Equal( 3, Nodes() );
        }

        [Fact]
        public void EatingGrowsTheSnakeAndScores()
        {
            Play play = Play.Returning();
            // 2.6 s is longer than the 2 s wait above, which leaves time for the countdown to
            // finish before steering starts.
            play.Do( "tap area_tap", "wait 2.6" );
            Assert.True( play.SteerTo( 'F' ) );

            Assert.Contains( "text InGameUI/Score: \"1\"", play.Output );
            // One food takes the score to 1 and the node count from 3 to 4.
            Assert.Equal( 4, Nodes() );
        }

        [Fact]
        public void ACrashEndsTheRoundAndTheBestIsKept()
        {
            Play play = Play.Returning();
            play.Do( "tap area_tap", "wait 2.6" );
            // SteerTo's result is not checked here. After the food the snake is left to run for 15
            // s until the round ends.
            play.SteerTo( 'F' );
            play.Do( "wait 15" );
            Assert.Equal( "GameOver", Play.State );
            Assert.Contains( "LastScore: \"1\"", play.Output );
            Assert.Contains( "BestScore: \"Best_score 1\"", play.Output );

            // A new Play boots again without Returning. The best score of 1 must still be shown,
            // so it has to outlive the restart.
            play = new Play();
            play.Do( "wait 6", "tap area_tap", "wait 15", "tap bt_skip_hint", "wait 5" );
            Assert.Contains( "BestScore: \"Best_score 1\"", play.Output );
        }
    
        [Fact]
        public void APickedUpCoinCreditsTheStoreAndTheMoneyLabel()
        {
            Play play = Play.Returning();
            play.Do( "tap area_tap", "wait 2.6" );
            // Each food gives half a cash charge; a coin comes once a whole charge is there.
            while ( !Session.Board().Any( row => row.Contains( '$' ) ) )
            {
                Assert.True( play.SteerTo( 'F' ) );
            }
            Assert.True( play.SteerTo( '$' ) );
            play.Do( "wait 2" );

            // The store's stock and the on-screen MoneyLabel must agree once the 2 s wait lets the
            // coin count.
            Assert.Equal( 3f, SnakeStore.instance.FindCurrency( "cash" ).stock );
            Assert.Contains( "MoneyLabel: \"3\"", play.Output );
        }
    }
}
