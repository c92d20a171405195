/*
 * Drives the character selection screen through the console session: each test boots a returning
 * player, opens the gallery, then drags, taps or pays and checks the carousel, the store and the
 * printed output. Shown reads the carousel child at its selected index, so names taken before and
 * after a drag show whether the selection moved. Product maps a character name to its store
 * product through the "char" prefix, which is how ownership is checked. Prefs that shape a test
 * are written before the session boots.
 */
using System;
using System.Globalization;
using System.Linq;
using BxLib.Store;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class CharaSelectionTests : World
    {
        // From the main menu into the character selection. With seed 1 the carousel opens on the
        // first of the day's ad characters, Duck.
        private static Play Selection()
        {
            Play play = Play.Returning();
            play.Do( "tap bt_galery_char", "wait 3" );
            return play;
        }

        // Also owns Cthulhu and watched an ad a moment ago, so the carousel opens on the saved
        // character, Cow, with Cthulhu beside it.
        private static Play SelectionOwningCthulhu()
        {
            PlayerPrefs.SetInt( "StoreCharOwned_Cthulhu", 1 );
            PlayerPrefs.SetString( "LastCharSelectAdTime", DateTime.Now.ToString( CultureInfo.InvariantCulture ) );
            return Selection();
        }

        /// <summary>
        /// Returns whichever child sits at selectedIndex right now, so a name read before an input
        /// goes stale afterwards.
        /// </summary>
        private static Transform Shown()
        {
            CarouselController carousel = UnityEngine.Object.FindObjectOfType<CarouselController>();
            return carousel.transform.GetChild( carousel.selectedIndex );
        }

        /// <summary>
        /// The store's product id for a character is "char" followed by its name, as in
        /// "charCthulhu".
        /// </summary>
        private static Product Product( string name )
        {
            return SnakeStore.instance.FindProduct( "char" + name );
        }

        [Fact]
        public void ADragBrowsesToAnotherCharacterAndTheNameFollows()
        {
            Play play = Selection();
            string first = Shown().name;
            // A leftward drag of 205 pixels at mid-height, from x 460 to x 255.
            play.Do( "drag 460 640 255 640", "wait 2" );

            Assert.NotEqual( first, Shown().name );
            // The new character is centred at x 0, within three decimals, so the carousel has
            // finished moving before the name is checked.
            Assert.Equal( 0f, Shown().position.x, 3 );
            Assert.Contains( "text CharaName: \"" + Shown().name + "\"", play.Output );
        }

        [Fact]
        public void AnUnequippedCharacterIsNoLongerFood()
        {
            Play play = SelectionOwningCthulhu();
            play.Do( "tap Cow", "tap bt_home", "wait 4", "tap area_tap", "wait 1" );

            // Cow is still the head; the body and the food come from the equipped characters only.
            Assert.Equal( "InGame", Play.State );
            // Every character object in the scene except the Cow head: three are expected, and all
            // of them Cthulhu.
            string[] others = UnityEngine.Object.FindObjectsOfType<CharacterController>().Select( c => c.name ).Where( n => n != "Cow" ).ToArray();
            Assert.Equal( 3, others.Length );
            Assert.All( others, n => Assert.Equal( "Cthulhu", n ) );
        }

        [Fact]
        public void ARewardedAdGrantsTheDaysAdCharacter()
        {
            Play play = Selection();
            string shown = Shown().name;
            // Only one of the day's ad characters can be granted by bt_play without payment, so
            // the test first makes sure the shown one is such a character.
            Assert.Contains( shown, PrefsManager.instance.AdCharactersAvailable );
            play.Do( "tap bt_play", "wait 1" );

            Assert.True( Product( shown ).IsBought() );
            // One owned at the start plus the granted one gives 2 of 45 characters.
            Assert.Contains( "text CharaCount: \"2/45\"", play.Output );
        }

        [Fact]
        public void AnUnpaidCharTokenGrantsNothing()
        {
            Play play = Selection();
            play.Do( "drag 460 640 255 640", "wait 2" );
            string shown = Shown().name;
            Assert.DoesNotContain( shown, PrefsManager.instance.AdCharactersAvailable );
            play.Do( "tap bt_play", "wait 1" );

            // The purchase is reported unpaid, and the owned count stays at the single starting
            // character.
            Assert.Contains( "Billing: Purchase chartoken unpaid", play.Output );
            Assert.False( Product( shown ).IsBought() );
            Assert.Equal( 1, SnakeStore.instance.GetCharacterOwnedCount() );
        }

        [Fact]
        public void PlayStartsAGameWithTheShownCharacterAsTheHead()
        {
            Play play = SelectionOwningCthulhu();
            play.Do( "drag 400 640 280 640", "wait 2", "tap bt_play", "wait 3" );

            Assert.Equal( "InGame", Play.State );
            // The snake is read from the private field _theSnake by reflection; node 0 is the
            // head.
            Snake snake = Play.Field<Snake>( UnityEngine.Object.FindObjectOfType<Game>(), "_theSnake" );
            Assert.Equal( "Cthulhu", snake.GetNode( 0 ).gameObject.name );
        }

        [Fact]
        public void TheSpinButtonLeadsToTheCharaWinScene()
        {
            // Cash is seeded before the session starts; the round is then left to run unsteered
            // for twelve seconds before bt_spin is tapped.
            PlayerPrefs.SetInt( "StoreCash", 150 );
            Play play = Play.Returning();
            play.Do( "tap area_tap", "wait 12", "tap bt_spin", "wait 3" );

            Assert.Equal( "CharaSpin", Play.State );
            Assert.Contains( "scene: CharaWinScene", play.Output );
        }
    }
}
