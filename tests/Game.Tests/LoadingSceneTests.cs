/*
 * Starts a bare session with seed 1 and checks the loading screen: at 0.5 seconds StartText shows
 * its label and Boot is not loaded yet; by 2.5 seconds Boot has been loaded.
 */
using System.IO;
using Player;
using Xunit;

namespace GameTests
{
    public class LoadingSceneTests : World
    {
        [Fact]
        public void TheLoadingScreenShowsTheLibraryTextThenLoadsSceneOne()
        {
            StringWriter output = new StringWriter();
            Session session = new Session( output, 1 );
            session.Start();
            session.Do( "wait 0.5" );
            Assert.Contains( "text StartText: \"lblGameStart\"", output.ToString() );
            Assert.DoesNotContain( "scene: Boot", output.ToString() );

            session.Do( "wait 2" );
            Assert.Contains( "scene: Boot", output.ToString() );
        }
    }
}
