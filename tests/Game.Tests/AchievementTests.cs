/*
 * Checks that eating food unlocks the first-bite achievement only once: a returning player starts
 * a round and reaches food twice, and the unlock line appears once in the printed output both
 * times.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class AchievementTests : World
    {
        [Fact]
        public void AnAchievementUnlocksOnceAtItsCount()
        {
            Play play = Play.Returning();
            play.Do( "tap area_tap", "wait 2.6" );
            Assert.True( play.SteerTo( 'F' ) );
            Assert.Single( Regex.Matches( play.Output, "GPUnlockAchievement ACHIEVEMENT_FIRST_BITE" ) );

            Assert.True( play.SteerTo( 'F' ) );
            Assert.Single( Regex.Matches( play.Output, "GPUnlockAchievement ACHIEVEMENT_FIRST_BITE" ) );
        }
    }
}
