/*
 * Drives the menus and screens through Play commands ("tap", "wait", "key", "drag") and checks the
 * results. The tests read Play.State, PlayerPrefs, the GUIManager, SnakeStore, SoundManager and
 * BxAds singletons, and the output log. Boot seeds the daily reward time and then boots a
 * returning player. Several tests call Boot again or start a new Play, and rely on PlayerPrefs
 * written in the first launch to be read by the next. Times are written and parsed with
 * InvariantCulture, so they read back the same whatever the current culture.
 */
using System;
using System.Globalization;
using BxLib.BxAds;
using Player;
using UnityEngine;
using Xunit;

namespace GameTests
{
    // The screens around the round: options, daily reward, ad rewards, world selection, purchases and
    // the back key, each driven through the Player's scenes.
    public class ScreensTests : World
    {
        // A player who has played before; the boot ends on the main menu. The last daily reward was
        // an hour ago, so none is offered unless a test says otherwise.
        private static Play Boot( int playCount = 2 )
        {
            // The time is seeded only when no test has set LastTime already, so a test that writes
            // it before Boot keeps its own value. One hour ago is well under the 24 hours the
            // daily reward waits.
            if ( !PlayerPrefs.HasKey( "LastTime" ) )
            {
                // The time is written in the invariant form that the DateTime.Parse call in the
                // daily reward test reads back.
                PlayerPrefs.SetString( "LastTime", DateTime.Now.AddHours( -1 ).ToString( CultureInfo.InvariantCulture ) );
            }
            return Play.Returning( playCount );
        }

        private static bool OnScreen( string name )
        {
            // ScreenPointOf gives null when the named object has no point on screen, and this
            // helper turns that into a bool.
            return Session.ScreenPointOf( name ) != null;
        }

        private static AudioSource Music()
        {
            // Reads SoundManager's private musicSource field by its name.
            return Play.Field<AudioSource>( SoundManager.instance, "musicSource" );
        }

        private static float Cash()
        {
            return SnakeStore.instance.FindCurrency( "cash" ).stock;
        }

        // The snake falls off the board's edge a few seconds after the start; the game over screen
        // has counted the score by the end.
        private static void PlayARound( Play play )
        {
            // 13 s covers the fall off the board and the score count on the game over screen.
            play.Do( "tap area_tap", "wait 13" );
            // The hint is shown only on some game overs. Skipping it when present leaves every
            // round ending on the same screen.
            if ( OnScreen( "bt_skip_hint" ) )
            {
                play.Do( "tap bt_skip_hint", "wait 4" );
            }
        }

        // ---- 1. options ----

        [Fact]
        public void OptionsKeepTheControlSchemeForTheNextGame()
        {
            Play play = Boot();
            // Choosing bt_control3 stores GuiType 2, and opening help then creates a Bomb clone.
            play.Do( "tap bt_config", "wait 1.5", "tap bt_control3", "tap bt_help", "wait 0.5" );
            Assert.Equal( 2, PlayerPrefs.GetInt( "GuiType" ) );
            Assert.NotNull( GameObject.Find( "Bomb(Clone)" ) );

            // Escape closes the help screen and leaves the game in the Paused state that the
            // options screen uses.
            play.Do( "key escape", "wait 0.5" );
            Assert.Null( GameObject.Find( "Help" ) );
            Assert.Equal( "Paused", Play.State );
            int quality = QualitySettings.GetQualityLevel();
            play.Do( "tap bt_quality" );
            // The quality level wraps: with 6 levels at level 5, one tap gives (5 + 1) % 6 = 0.
            Assert.Equal( ( quality + 1 ) % QualitySettings.names.Length, QualitySettings.GetQualityLevel() );

            // The new game shows TapHUD and no DPadHUD, so GuiType 2 carries into the next game.
            play.Do( "tap bt_back", "wait 1.5", "tap area_tap", "wait 1.5" );
            Assert.Equal( "InGame", Play.State );
            Assert.NotNull( GameObject.Find( "TapHUD" ) );
            Assert.Null( GameObject.Find( "DPadHUD" ) );
        }

        [Fact]
        public void SoundOffStopsTheMusicAndStaysOffAfterARestart()
        {
            Play play = Boot();
            Assert.True( Music().isPlaying );
            play.Do( "tap bt_config", "wait 1.5", "tap bt_sound" );
            Assert.False( Music().isPlaying );

            // This second boot reads the saved sound setting, so the music stays off until
            // bt_sound is tapped again.
            play = Boot();
            Assert.False( Music().isPlaying );
            play.Do( "tap bt_config", "wait 1.5", "tap bt_sound" );
            Assert.True( Music().isPlaying );
        }

        [Fact]
        public void TheLanguageCyclesTheSevenLanguagesAndLabelsReadTheirTextAgain()
        {
            Play play = Boot();
            play.Do( "tap bt_config", "wait 1.5" );
            // A translated label on screen, as the scenes' captions are.
            TextMesh label = new GameObject( "Caption", typeof( TextMesh ) ).GetComponent<TextMesh>();
            Scenes.Set( label.gameObject.AddComponent<TextMeshTranslator>(), "_stringID", "lblOptions" );

            string languages = string.Empty;
            for ( int i = 0; i < 7; i++ )
            {
                // The label is reset to "stale" on each pass, so the check shows that each
                // language change rewrote it. The expected text is the ID lblOptions itself.
                label.text = "stale";
                play.Do( "tap bt_language" );
                languages += BxAds.GetInstance().GetApplicationLanguage() + " ";
                Assert.Equal( "lblOptions", label.text );
            }
            // Seven taps go once round the seven-language cycle, ending on the boot language "en",
            // whose flag Lang_en is shown.
            Assert.Equal( "es pt ru it de fr en ", languages );
            Assert.NotNull( GameObject.Find( "Lang_en" ) );
        }

        // ---- 2. daily reward ----

        [Fact]
        public void TheDailyRewardCreditsItsTapsAndStartsTheNextDay()
        {
            // Two days is past the 24-hour wait, so the reward shows. Boot keeps this value
            // because LastTime is already set.
            PlayerPrefs.SetString( "LastTime", DateTime.Now.AddDays( -2 ).ToString( CultureInfo.InvariantCulture ) );
            Play play = Boot( 3 );
            Assert.True( GUIManager.instance.isDailyRewardShowing );

            // The three taps together must credit 15 cash. The 9 s wait covers the credit before
            // bt_ok is tapped.
            play.Do( "tap bt_cashing", "tap bt_cashing", "tap bt_cashing", "wait 9", "tap bt_ok", "wait 1" );
            Assert.Equal( 15f, Cash() );
            Assert.Contains( "MoneyLabel: \"15\"", play.Output );
            // Taking the reward rewrites LastTime to within the last minute, which starts the next
            // 24-hour wait.
            Assert.True( DateTime.Parse( PlayerPrefs.GetString( "LastTime" ), CultureInfo.InvariantCulture ) > DateTime.Now.AddMinutes( -1 ) );
        }

        [Fact]
        public void TheDailyRewardWaits24HoursAfterTheLastOne()
        {
            // 23 and 25 hours lie on either side of the 24-hour limit.
            PlayerPrefs.SetString( "LastTime", DateTime.Now.AddHours( -23 ).ToString( CultureInfo.InvariantCulture ) );
            Boot( 3 );
            Assert.False( GUIManager.instance.isDailyRewardShowing );

            PlayerPrefs.SetString( "LastTime", DateTime.Now.AddHours( -25 ).ToString( CultureInfo.InvariantCulture ) );
            Boot( 3 );
            Assert.True( GUIManager.instance.isDailyRewardShowing );
        }

        // The times are kept in one form whatever the phone's region: after a first launch, which
        // starts the daily reward's day, a new region at the next launch reads that same time.
        [Fact]
        public void TheDailyRewardTimeOutlivesAChangeOfRegion()
        {
            // The culture is saved here and restored in finally, so later tests don't run under
            // th-TH.
            CultureInfo region = CultureInfo.CurrentCulture;
            try
            {
                // th-TH's default calendar numbers years differently from en-US, so a time written
                // in the current culture would read back as a different date under en-US.
                CultureInfo.CurrentCulture = new CultureInfo( "th-TH" );
                Play.Returning( 3 );
                // Engine.Reset ends the first launch. Pointing PlayerPrefs back at prefsPath makes
                // the second launch read the prefs the first one wrote.
                Engine.Reset();
                PlayerPrefs.path = prefsPath;
                CultureInfo.CurrentCulture = new CultureInfo( "en-US" );
                Play.Returning( 3 );
                // The first launch started the reward's day, so no reward shows, and the stored
                // time reads back as within the last minute.
                Assert.False( GUIManager.instance.isDailyRewardShowing );
                Assert.InRange( PrefsManager.instance.GetLastTime(), DateTime.Now.AddMinutes( -1 ), DateTime.Now );
            }
            finally
            {
                CultureInfo.CurrentCulture = region;
            }
        }

        // ---- 3. ad rewards ----

        [Fact]
        public void TheAdOffersGiveCoinsAndANewCharacterThenCoolDown()
        {
            // The last character offer was long ago; the money offer is free at once on a new install.
            PlayerPrefs.SetString( "LastGameOverAdTime", DateTime.Now.AddDays( -1 ).ToString( CultureInfo.InvariantCulture ) );
            // Boot keeps the LastGameOverAdTime set above, so the character offer isn't held back
            // by its cooldown.
            Play play = Boot();
            PlayARound( play );
            play.Do( "tap bt_offer_money", "wait 0.5", "tap bt_ok", "wait 0.5" );
            // Taking the money offer on the first game over must give 80 cash.
            Assert.Equal( 80f, Cash() );

            // About one game over in three offers a character.
            for ( int i = 0; i < 15 && !OnScreen( "bt_offer_chara" ); i++ )
            {
                // At most 15 more rounds are played, stopping as soon as the character offer
                // shows.
                PlayARound( play );
            }
            play.Do( "tap bt_offer_chara", "wait 0.5" );
            // The offered character's name is read from GameOverController's private _adCharaName
            // before bt_ok is tapped.
            string prize = Play.Field<string>( UnityEngine.Object.FindObjectOfType<GameOverController>(), "_adCharaName" );
            play.Do( "tap bt_ok", "wait 1.5" );
            Assert.Equal( "InGame", Play.State );
            // Character products are named "char" plus the character's name, as in charCow.
            Assert.True( SnakeStore.instance.FindProduct( "char" + prize ).IsBought() );
            Assert.Equal( prize, PlayerPrefs.GetString( "SelectedChar" ) );
            // The head node's object name must start with the won character's name, so the new
            // game already uses it.
            Assert.StartsWith( prize, Play.Field<Snake>( UnityEngine.Object.FindObjectOfType<Game>(), "_theSnake" ).GetNode( 0 ).gameObject.name );

            play.Do( "wait 13" );
            Assert.NotNull( GameObject.Find( "GameOver" ) );
            // At the next game over neither offer is shown, which means both are cooling down.
            Assert.False( OnScreen( "bt_offer_money" ) || OnScreen( "bt_offer_chara" ) );
        }

        // ---- 4. world selection ----

        [Fact]
        public void AnOwnedWorldIsPlayedAndALockedOneSaysWhatIsMissing()
        {
            // A Highscore of world2Price makes world 2 owned. Only the starting characters are
            // owned, so world 1 stays locked.
            PlayerPrefs.SetInt( "Highscore", Common.world2Price );
            Play play = Boot();
            // The map's animations never report their end here, so each step waits out its 5 s.
            play.Do( "tap bt_world", "wait 6", "tap bt_world_next", "wait 6", "tap bt_buy_world", "wait 0.5" );
            Assert.Contains( "Label: \"lblWorld1Locked\"", play.Output );
            Assert.Contains( "Message: \"lblPopUpWorld1Locked\"", play.Output );

            // A drag to the left steps to the next world.
            play.Do( "tap bt_cancel", "wait 0.5", "drag 500 64 250 64", "wait 6", "tap bt_buy_world", "wait 11" );
            Assert.Equal( "InGame", Play.State );
            Assert.Equal( 2, PlayerPrefs.GetInt( "CurrentWorld" ) );
            Assert.NotNull( GameObject.Find( "Geyser" ) );
        }

        [Fact]
        public void WorldsUnlockAtTheirCharacterCountAndBestScore()
        {
            // Owned flags are set for the first world1Price - 1 names, and Highscore one below
            // world2Price. The second boot adds one more name and raises the score to the price,
            // which turns both worlds owned.
            for ( int i = 0; i < Common.world1Price - 1; i++ )
            {
                PlayerPrefs.SetInt( "StoreCharOwned_" + Characters.Names[i], 1 );
            }
            PlayerPrefs.SetInt( "Highscore", Common.world2Price - 1 );
            Play play = Boot();
            // Ownership is checked only after the world map has been opened.
            play.Do( "tap bt_world", "wait 1" );
            Assert.False( SnakeStore.instance.IsWorldOwned( 1 ) );
            Assert.False( SnakeStore.instance.IsWorldOwned( 2 ) );

            PlayerPrefs.SetInt( "StoreCharOwned_" + Characters.Names[Common.world1Price - 1], 1 );
            PlayerPrefs.SetInt( "Highscore", Common.world2Price );
            play = Boot();
            play.Do( "tap bt_world", "wait 1" );
            Assert.True( SnakeStore.instance.IsWorldOwned( 1 ) );
            Assert.True( SnakeStore.instance.IsWorldOwned( 2 ) );
        }

        // ---- 5. money purchases ----

        [Fact]
        public void MoneyPurchasesFromTheScreensGrantNothing()
        {
            Play play = Boot();
            // Billing logs the remove-ads purchase as unpaid. Nothing is granted and the button
            // stays on screen.
            play.Do( "tap bt_remove_ads", "wait 0.5", "tap bt_ok", "wait 0.5" );
            Assert.Contains( "Billing: Purchase removeads unpaid", play.Output );
            Assert.False( SnakeStore.instance.isRemoveAdsPurchased );
            Assert.True( OnScreen( "bt_remove_ads" ) );

            // Buying world 1 with money goes the same way: logged unpaid and not owned.
            play.Do( "tap bt_world", "wait 6", "tap bt_world_next", "wait 6", "tap bt_buy_world", "wait 0.5", "tap bt_ok", "wait 0.5" );
            Assert.Contains( "Billing: Purchase world1 unpaid", play.Output );
            Assert.False( SnakeStore.instance.IsWorldOwned( 1 ) );
        }

        // ---- 6. back key and the library's services ----

        [Fact]
        public void TheBackKeyPausesAndResumesAGameAndQuitsFromTheMenu()
        {
            Play play = Boot();
            // At 2.7 s the countdown is over. Escape pauses the game and sets timeScale to 0.
            play.Do( "tap area_tap", "wait 2.7", "key escape", "wait 1.5" );
            Assert.Equal( "Paused", Play.State );
            Assert.Equal( 0f, Time.timeScale );
            // Back resumes the game after a countdown, and the snake runs on to the board's edge.
            int resumed = play.Output.Length;
            play.Do( "key escape", "wait 13" );
            Assert.Contains( "Countdown: \"1\"", play.Output.Substring( resumed ) );
            Assert.Equal( "GameOver", Play.State );

            // From the game over screen, escape goes to the menu. The next two escapes must leave
            // no pop-up showing, and a third escape followed by bt_ok quits the session.
            play.Do( "key escape", "wait 1.5" );
            Assert.Equal( "MainMenu", Play.State );
            play.Do( "key escape", "wait 0.5", "key escape", "wait 0.5" );
            Assert.False( GUIManager.instance.isPopUpMessageShowing );
            play.Do( "key escape", "wait 0.5", "tap bt_ok", "wait 1" );
            Assert.True( play.session.quit );
        }

        [Fact]
        public void ShareRateFeedbackLeaderboardAndAchievementsReachTheLibrary()
        {
            // The rate prompt waits for the fifth game and five minutes of play.
            Play play = Boot( 5 );
            // Waiting 300 s gives the five minutes of play. Share, leaderboard and achievements
            // are tapped on the menu, and the round's end brings the rate prompt that bt_ok
            // answers.
            play.Do( "wait 300", "tap bt_share", "tap bt_leaderboard", "tap bt_achievements" );
            PlayARound( play );
            play.Do( "tap bt_ok", "wait 0.5", "tap bt_feedback" );

            foreach ( string call in new[] { "Share", "GPGShowLeaderboard", "GPShowAchievements", "Rate", "SendFeedback" } )
            {
                // BxAds writes each call to the log with this prefix.
                Assert.Contains( "log: BxAds: " + call, play.Output );
            }
        }

        // ---- 7. options from the game over screen ----

        [Fact]
        public void OptionsOpenedOnTheGameOverScreenGoBackToIt()
        {
            Play play = Boot();
            PlayARound( play );
            // Options opened from the game over screen return to it, with area_tap on screen to
            // replay.
            play.Do( "tap bt_config", "wait 1.5", "tap bt_back", "wait 5" );
            Assert.Equal( "GameOver", Play.State );
            Assert.True( OnScreen( "area_tap" ) );
        }
    }
}
