/*
 * Builds a scene holding only a SnakeStore with one character, then sends a coin flying with
 * MoveAndGiveCash. At 0.3 seconds cash is still 0. After 1.3 seconds it is 3 and the coin object
 * is gone. A further second adds nothing, so the coin credits the store only once.
 */
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class MoveAndGiveCashTests : World
    {
        [Fact]
        public void AFlyingCoinCreditsTheStoreOnceItArrives()
        {
            SnakeStore store = null;
            Engine.Build( () =>
            {
                store = new GameObject( "SnakeStore" ).AddComponent<SnakeStore>();
                Player.Scenes.Set( store, "_characterNames", new[] { "Cow" } );
            } );
            GameObject coin = new GameObject( "Coin" );
            coin.AddComponent<MoveAndGiveCash>().VuelaFelizHijoMio( new Vector3( -3.37f, 9.5f, 5.4f ), 0.15f, 0.5f, 3 );

            RunSeconds( 0.3f );
            Assert.Equal( 0f, store.FindCurrency( "cash" ).stock );
            RunSeconds( 1f );
            Assert.Equal( 3f, store.FindCurrency( "cash" ).stock );
            Assert.True( coin == null );
            RunSeconds( 1f );
            Assert.Equal( 3f, store.FindCurrency( "cash" ).stock );
        }
    }
}
