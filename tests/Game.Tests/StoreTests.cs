/*
 * Checks SnakeStore directly. OpenStore builds one inside Engine.Build with three character names
 * set by reflection. Reopen destroys it and builds a fresh one, so anything the new store reports
 * must have been saved by the old one. Money purchases go through Billing, which answers unpaid
 * unless SetPurchasesPaid( true ) is on.
 */
using BxLib.Store;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class StoreTests : World
    {
        private static SnakeStore OpenStore()
        {
            SnakeStore store = null;
            // The lambda stores the component in the outer variable and sets _characterNames
            // inside the build.
            Engine.Build( () =>
            {
                store = new GameObject( "SnakeStore" ).AddComponent<SnakeStore>();
                Player.Scenes.Set( store, "_characterNames", new[] { "Cow", "Pig", "Duck" } );
            } );
            return store;
        }

        // The app closes and opens again: a new store reads what the old one saved.
        private static SnakeStore Reopen( SnakeStore store )
        {
            // DestroyImmediate removes the old store at once, before the new one is built.
            Object.DestroyImmediate( store.gameObject );
            return OpenStore();
        }

        [Fact]
        public void CashGivenIsAnnouncedAndSurvivesARestart()
        {
            SnakeStore store = OpenStore();
            float announced = -1f;
            // OnCashChanged passes the new total: 30 after the first gift and 35 after the second.
            store.OnCashChanged += stock => announced = stock;
            store.GiveCash( 30 );
            store.GiveCash( 5 );

            Assert.Equal( 35f, announced );
            Assert.Equal( 35f, Reopen( store ).FindCurrency( "cash" ).stock );
        }

        [Fact]
        public void CowAndWorldZeroAreOwnedFromTheStart()
        {
            SnakeStore store = OpenStore();

            Assert.True( store.FindProduct( "charCow" ).IsBought() );
            Assert.False( store.FindProduct( "charPig" ).IsBought() );
            // Cow counts as the one owned character, and world 0 is owned without a purchase.
            Assert.Equal( 1, store.GetCharacterOwnedCount() );
            Assert.True( store.IsWorldOwned( 0 ) );
            Assert.False( store.IsWorldOwned( 1 ) );
            Assert.False( store.IsWorldOwned( 2 ) );
        }

        [Fact]
        public void AProductGrantedFreeIsOwnedAfterARestart()
        {
            SnakeStore store = OpenStore();
            // Both grants must be saved, because the reopened store reads them back. Duck is still
            // missing, so HasAllCharacters stays false.
            store.BuyProduct( store.FindProduct( "charPig" ), 0, true );
            store.BuyWorld( 2 );
            store = Reopen( store );

            Assert.True( store.FindProduct( "charPig" ).IsBought() );
            Assert.True( store.IsWorldOwned( 2 ) );
            Assert.False( store.HasAllCharacters() );
        }

        [Fact]
        public void AMoneyPurchaseAnswersUnpaidAndGrantsNothing()
        {
            SnakeStore store = OpenStore();
            // Each value stays null unless its callback runs, so the equality shows that every
            // callback ran and answered false.
            bool? removeAds = null, world = null, token = null;
            store.BuyRemoveAds( paid => removeAds = paid );
            store.BuyWorldIAP( 1, paid => world = paid );
            store.BuyCharToken( "charDuck", paid => token = paid );

            Assert.Equal( new bool?[] { false, false, false }, new[] { removeAds, world, token } );
            Assert.False( store.isRemoveAdsPurchased );
            Assert.False( store.IsWorldOwned( 1 ) );
            Assert.False( store.FindProduct( "charDuck" ).IsBought() );
        }

        [Fact]
        public void APaidPurchaseGrantsWhatWasBought()
        {
            SnakeStore store = OpenStore();
            // finally turns paid purchases off again, so other tests still see unpaid ones.
            Billing.SetPurchasesPaid( true );
            try
            {
                store.BuyCharToken( "charDuck", paid => { } );
                store.BuyRemoveAds( paid => { } );
            }
            finally
            {
                Billing.SetPurchasesPaid( false );
            }

            Assert.True( store.FindProduct( "charDuck" ).IsBought() );
            // Remove-ads is checked on the reopened store, so the paid purchase has to be saved.
            Assert.True( Reopen( store ).isRemoveAdsPurchased );
        }
    }
}
