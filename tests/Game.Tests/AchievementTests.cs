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
            PlayerPrefs.SetInt( "PlayCount", 1 );
            PlayerPrefs.SetInt( "GuiType", 4 );
            Play play = new Play();
            play.Do( "wait 6", "tap area_tap", "wait 2.6" );
            Assert.True( play.SteerTo( 'F' ) );
            Assert.Single( Regex.Matches( play.Output, "GPUnlockAchievement ACHIEVEMENT_FIRST_BITE" ) );

            Assert.True( play.SteerTo( 'F' ) );
            Assert.Single( Regex.Matches( play.Output, "GPUnlockAchievement ACHIEVEMENT_FIRST_BITE" ) );
        }
    }
}
