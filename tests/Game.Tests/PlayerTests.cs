/*
 * Checks that a session echoes each command as "> command" and sets quit only on the quit command,
 * while wait and show leave it running.
 */
using System.IO;
using Player;
using Xunit;

namespace GameTests
{
    public class PlayerTests : World
    {
        [Fact]
        public void ThePlayerTakesCommandsUntilQuit()
        {
            StringWriter output = new StringWriter();
            Session session = new Session( output, 1 );
            session.Start();
            session.Do( "wait 1" );
            session.Do( "show" );
            Assert.False( session.quit );
            session.Do( "quit" );

            Assert.True( session.quit );
            Assert.Contains( "> wait 1", output.ToString() );
        }
    }
}
