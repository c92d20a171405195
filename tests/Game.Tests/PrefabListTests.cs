/*
 * Builds a scene with a SnakeStore and a PrefabList over four character prefabs, Cow, Pig, Duck
 * and Goat, set into private fields with Player.Scenes.Set inside Engine.Build. Grant buys a
 * character's product through the store and marks it equipped or not. Usable picks come from
 * owned, equipped characters and never return the excluded name. Not-owned picks skip owned and
 * listed names and give null once all are owned; Cow counts as owned from the start, as the
 * Goat-only result shows. Random picks repeat 50 times so a wrong choice is very likely to show.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class PrefabListTests : World
    {
        private SnakeStore _store;
        private PrefabList _prefabs;

        public PrefabListTests()
        {
            string[] names = { "Cow", "Pig", "Duck", "Goat" };
            Engine.Build( () =>
            {
                _store = new GameObject( "SnakeStore" ).AddComponent<SnakeStore>();
                Player.Scenes.Set( _store, "_characterNames", names );
                _prefabs = new GameObject( "PrefabList" ).AddComponent<PrefabList>();
                List<GameObject> characters = new List<GameObject>();
                foreach ( string name in names )
                {
                    characters.Add( Engine.CreatePrefab( name ) );
                }
                Player.Scenes.Set( _prefabs, "_characters", characters );
            } );
        }

        private void Grant( string name, bool equipped )
        {
            BxLib.Store.Product p = _store.FindProduct( "char" + name );
            _store.BuyProduct( p, 0, true );
            p.equipped = equipped;
        }

        [Fact]
        public void UsablePicksAreOwnedEquippedAndNeverTheExcludedOne()
        {
            Grant( "Pig", true );
            Grant( "Duck", false );
            // The usable list is refreshed after the grants and before any pick is drawn.
            _prefabs.UpdateUsableCharacters();

            for ( int i = 0; i < 50; i++ )
            {
                Assert.Equal( "Pig", _prefabs.GetRandomUsableCharacter( "Cow" ).name );
                // Pig is the only usable character, so excluding it must give some other one;
                // which one is not pinned down.
                Assert.NotEqual( "Pig", _prefabs.GetRandomUsableCharacter( "Pig" ).name );
            }
        }

        [Fact]
        public void NotOwnedPicksSkipTheExcludedAndEndWhenAllAreOwned()
        {
            Grant( "Pig", true );
            for ( int i = 0; i < 50; i++ )
            {
                // Cow and Pig are owned and Duck is excluded, which leaves Goat as the only
                // possible pick.
                Assert.Equal( "Goat", _prefabs.GetRandomCharacterNotOwned( new List<string> { "Duck" } ).name );
            }

            Grant( "Duck", true );
            Grant( "Goat", true );
            Assert.Null( _prefabs.GetRandomCharacterNotOwned() );
        }
    }
}
