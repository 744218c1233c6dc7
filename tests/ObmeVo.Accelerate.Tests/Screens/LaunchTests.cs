/*
 * Checks where a start lands: a user with access reaches Main and going back does not show the
 * splash again, while a user without access lands on the no-access screen.
 */
using Xunit;

namespace ObmeVo.Accelerate.Tests.Screens
{
    public class LaunchTests
    {
        [Fact]
        public void UserWithAccessReachesMainAndOneWithoutReachesNoAccess()
        {
            var screen = Phone.Run("asha.rao", "back");
            Assert.Contains("activity: MainActivity", screen);
            Assert.DoesNotContain("SplashActivity", screen.Substring(screen.IndexOf("> back")));

            Assert.Contains("activity: UnAuthorizedUserActivity", Phone.Run("ravi.kumar"));
        }
    }
}
