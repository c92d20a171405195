using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace GameTests
{
    // The five control schemes, the guided tutorial of a first play and the hints after a round,
    // through the Player's scenes.
    public class ControlsTests : World
    {
        public ControlsTests()
        {
            // The tutorial switches the pad's arms through statics, which outlive a test's engine.
            DPADController.inputEnabled = true;
        }

        private static Direction Heading()
        {
            return Play.Field<Direction>( Object.FindObjectOfType<Game>(), "_currentDirection" );
        }

        // A returning player on the scheme starts a game; the snake heads down column 7 once the
        // countdown is over, and the scheme's input turns it.
        [Theory]
        [InlineData( 0, "swipe right", Direction.Right )]
        // A tap on the board at (3, 3), to the snake's left; a swipe, with no turn at its touch-down.
        [InlineData( 1, "tap 185 707", Direction.Left )]
        // Held past the tap window, the same point is one touch, not a second one while held.
        [InlineData( 1, "hold 185 707 0.5", Direction.Left )]
        [InlineData( 1, "swipe right", Direction.Right )]
        // A tap on the left half turns to the snake's own left: heading down, that is right.
        [InlineData( 2, "tap 100 640", Direction.Right )]
        [InlineData( 3, "hold LeftButton 0.2", Direction.Left )]
        [InlineData( 4, "tap RightButton", Direction.Right )]
        public void EachSchemeTurnsTheSnakeWithItsOwnInput( int scheme, string input, Direction turned )
        {
            Play play = Play.Returning( 1, scheme );
            play.Do( "tap area_tap", "wait 2.6" );
            Assert.Equal( Direction.Down, Heading() );

            play.Do( input, "wait 0.4" );
            Assert.Equal( turned, Heading() );
        }

        // A new user's first play: the messages one after another, the pad's arms one at a time, the
        // phone's pause, a crash that only stops the snake, and the end once it has six nodes.
        [Fact]
        public void TheFirstPlayIsAGuidedTutorialThatEndsAtSixNodes()
        {
            Play play = new Play();
            play.Do( "wait 9", "tap area_close", "wait 5", "tap area_close", "wait 5", "tap area_close", "wait 5" );
            Assert.True( DPADController.downEnabled && !DPADController.leftEnabled && !DPADController.upEnabled );

            play.Do( "tap LeftButton", "tap DownButton", "wait 0.9" );
            Assert.Equal( Direction.Down, Heading() );
            Assert.True( DPADController.leftEnabled && !DPADController.downEnabled );
            // Along the row below the food to its column: now only Up, and time waits for it.
            play.Do( "tap LeftButton", "wait 2" );
            Assert.True( DPADController.upEnabled && !DPADController.leftEnabled );

            play.Do( "tap UpButton", "wait 2", "tap area_close", "wait 1.5", "pause", "resume" );
            Assert.True( GUIManager.instance.isTutorialPauseActive );
            Assert.Equal( 0f, Time.timeScale );
            play.Do( "tap bt_hide" );
            Assert.Equal( 1f, Time.timeScale );

            // Straight on into the tree at (4, 10).
            play.Do( "wait 4", "tap area_close", "wait 2", "tap LeftButton", "tap DownButton", "wait 1.5" );
            Assert.Equal( "InGame", Play.State );
            play.Do( "tap area_close", "wait 1.5" );
            Assert.True( play.SteerTo( 'F' ) );
            play.Do( "wait 2", "tap area_close", "wait 1.5" );

            string[] messages = { "Intro", "Leader", "Goal", "MovementPad", "GrabSecond", "Crashing", "GrabThird", "Finished" };
            int at = 0;
            foreach ( string m in messages )
            {
                int next = play.Output.IndexOf( "Message/LargeMessage/Text: \"tutorialMessage" + m + "\"", at );
                Assert.True( next > at, m );
                at = next;
            }
            Assert.Equal( 6, Play.Field<Snake>( Object.FindObjectOfType<Game>(), "_theSnake" ).NodeCount );
            Assert.False( Object.FindObjectOfType<Game>().tutorialMode );
            Assert.NotNull( Session.ScreenPointOf( "bt_pause" ) );
        }

        private static readonly string[] Arms = { "LeftButton", "RightButton", "UpButton", "DownButton" };
        // The direction to the left of each heading, indexed by Direction.
        private static readonly Direction[] LeftOf = { Direction.Down, Direction.Up, Direction.Left, Direction.Right };

        // Goes round a square of four cells, turning left at each, while the round lasts and until done.
        private static void Circle( Play play, System.Func<bool> done )
        {
            Game game = Object.FindObjectOfType<Game>();
            for ( int i = 0; i < 300 && Play.State == "InGame" && !done(); i++ )
            {
                Direction heading = Heading();
                if ( Play.Field<Direction>( game, "_nextDirection" ) == heading )
                {
                    play.Do( "tap " + Arms[(int)LeftOf[(int)heading]] );
                }
                play.Do( "wait 0.05" );
            }
        }

        // A fourth death by a bomb in the last five rounds brings the bomb hint, which can be skipped
        // once its five seconds are over.
        [Fact]
        public void FourBombDeathsBringTheBombHint()
        {
            PlayerPrefs.SetInt( "Highscore", 10 );
            // Three of the rounds before this one ended in a bomb's blast.
            PlayerPrefs.SetString( "SavedTutorialFlags", "1,1,1" );
            Play play = Play.Returning( 3 );
            DieByABomb( play );
            Assert.NotNull( GameObject.Find( "AdvancedHint0(Clone)" ) );
            Assert.Null( Session.ScreenPointOf( "bt_skip_hint" ) );
            play.Do( "wait 5", "tap bt_skip_hint", "wait 2" );
            Assert.NotNull( Session.ScreenPointOf( "bt_home" ) );
            Assert.True( PrefsManager.instance.DidTutorials( TutorialFlags.BombDeath ) );
        }

        private static void DieByABomb( Play play )
        {
            play.Do( "tap area_tap", "wait 2.6" );
            // A food gives the charge for a power-up, which comes every five seconds; the snake waits
            // for it going round.
            Assert.True( play.SteerTo( 'F' ) );
            Circle( play, () => Session.Board().Any( row => row.Contains( 'B' ) ) );
            // Onto the bomb and round a square at its corner, in its blast, until it goes off.
            Assert.True( play.SteerTo( 'B' ) );
            Circle( play, () => false );
            play.Do( "wait 4" );
        }

        // The last five rounds are kept across launches: three bomb deaths stored, a fourth in a
        // round that sets the best score, which goes to the game over screen with no hint, and
        // after a restart a crash below the best brings the bomb hint.
        [Fact]
        public void TheHintHistoryOutlivesARestart()
        {
            PlayerPrefs.SetString( "SavedTutorialFlags", "1,1,1" );
            DieByABomb( Play.Returning( 3 ) );
            Assert.Null( GameObject.Find( "AdvancedHint0(Clone)" ) );

            Engine.Reset();
            PlayerPrefs.path = prefsPath;
            Play.Returning( 4 ).Do( "tap area_tap", "wait 8" );
            Assert.NotNull( GameObject.Find( "AdvancedHint0(Clone)" ) );
        }

        // A lightning let go by in four of the last five rounds brings its hint, whatever ends the
        // round; the ice, moving cash and coin flags take the same path.
        [Fact]
        public void ADodgeInFourOfTheLastFiveRoundsBringsItsHint()
        {
            PlayerPrefs.SetInt( "Highscore", 10 );
            PlayerPrefs.SetString( "SavedTutorialFlags", "4,4,4,4" );
            Play.Returning( 3 ).Do( "tap area_tap", "wait 8" );
            Assert.NotNull( GameObject.Find( "AdvancedHint2(Clone)" ) );
        }
    }
}
