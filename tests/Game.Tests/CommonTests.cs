/*
 * Checks that Common.WaitAndCall counts scaled time: with timeScale 0 the callback stays uncalled
 * for three seconds, and it fires within 1.1 seconds once time runs again.
 */
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class CommonTests : World
    {
        [Fact]
        public void WaitAndCallWaitsWhileTimeStandsStill()
        {
            bool called = false;
            GameStateManager host = new GameObject( "Host" ).AddComponent<GameStateManager>();
            host.StartCoroutine( Common.WaitAndCall( 1f, () => called = true ) );

            Time.timeScale = 0f;
            RunSeconds( 3f );
            Assert.False( called );

            Time.timeScale = 1f;
            RunSeconds( 1.1f );
            Assert.True( called );
        }
    }
}
