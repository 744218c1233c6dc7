/*
 * Scripts users through the work-created-by-me list, its shortlists and the notification lists,
 * and asserts on the screen text captured after each command. The first two tests call Phone.Run.
 * NotificationScreenTests instead uses one ApiFixture per class through xUnit's class fixture and
 * calls Phone.RunOn with its Url. Its test runs an applicant session, then the owner's, then the
 * applicant's again. Each later session depends on changes the earlier ones left on that service.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace ObmeVo.Accelerate.Tests.Screens
{
    /// <summary>Through the start: work created by me, shortlist, notifications.</summary>
    public class ShortlistScreenTests
    {
        [Fact]
        public void WorkCreatedByMeSearchesFiltersAndOpensShortlists()
        {
            // Tapping row 0 opens its shortlist at step 2. Menu home returns to the list. Tapping
            // row 2 at step 4 shows a snackbar and leaves WorkCreatedByMeActivity on screen.
            var step = Phone.Steps(Phone.Run("asha.rao",
                "drawer workflow_Menu",
                "tap tvWorkName 0",
                "menu home",
                "tap tvWorkName 2",
                "menu menu_filter",
                "check chkSearchFilter 5",
                "tap apply",
                "search de",
                "submit"));

            // Five of the six rows are visible, and the first has two seekers.
            Assert.Contains("rows 0-4 of 6", step[1]);
            Assert.Contains("tvSeekerCount \"2\"", step[1]);
            Assert.Contains("txtShortlistJobTitle \"109: Smart meter reading API\"", step[2]);
            Assert.Contains("snackbar: \"Nobody has applied for this work yet.\"", step[4]);
            Assert.Contains("activity: WorkCreatedByMeActivity", step[4]);
            // Filter option 5 carries a count of 3, and applying it at step 7 leaves exactly three
            // rows.
            Assert.Contains("\"Mobile|Xamarin (3)\"", step[5]);
            Assert.Contains("rows 0-2 of 3", step[7]);
            Assert.Contains("icon=filter_set", step[7]);
            // Suggestions come from my work only: another owner's "Claims form redesign" is not offered.
            Assert.Contains("[0] \"Mobile design system\"", step[8]);
            Assert.DoesNotContain("Claims form redesign", step[8]);
            Assert.Contains("rows 0-0 of 1", step[9]);
        }

        [Fact]
        public void ShortlistApprovesRejectsAndFreezes()
        {
            var step = Phone.Steps(Phone.Run("asha.rao",
                "drawer workflow_Menu",
                "tap tvWorkName 0",
                "tap btnApprove",
                "check check_applicant 0",
                "tap btnApprove",
                "check check_applicant 0",
                "tap btnReject",
                "tap btnFreeze",
                "back",
                "scroll work_list_recycler_view",
                "tap tvWorkName 5",
                "menu home"));

            // The shortlist for row 0 shows 56 hours, a count of 2, and Priya Nair unchecked.
            Assert.Contains("txtShortlistHours \"56 Hrs\"", step[2]);
            Assert.Contains("txtShortlistCount \"2\"", step[2]);
            Assert.Contains("check_applicant \"Priya Nair\" [ ]", step[2]);
            Assert.Contains("lbl_applicant_location \"DS, NOIDA\"", step[2]);
            // Approving before any applicant is checked gives this snackbar at step 3.
            Assert.Contains("snackbar: \"Select at least one applicant.\"", step[3]);
            Assert.Contains("snackbar: \"The selected applicants are approved.\"", step[5]);
            // Approved applicants stay listed but are checked and disabled, while rejected ones
            // disappear from the list.
            Assert.Contains("check_applicant \"Sanjay Patel\" [x] (disabled)", step[5]);
            Assert.Contains("imgShortlistStatus image=open_jobs", step[5]);
            Assert.Contains("snackbar: \"The selected applicants are rejected.\"", step[7]);
            Assert.DoesNotContain("Priya Nair", step[7]);
            Assert.Contains("snackbar: \"The work is frozen.\"", step[8]);
            // Freezing removes btnFreeze and leaves no progress dialog open.
            Assert.DoesNotContain("Button btnFreeze", step[8]);
            Assert.DoesNotContain("progress dialog", step[8]);
            // Back after the changes reloads the list from the top; up without a change keeps it where it was.
            Assert.Contains("rows 0-4 of 6", step[9]);
            Assert.Contains("rows 1-5 of 6", step[10]);
            Assert.Contains("rows 1-5 of 6", step[12]);
        }
    }

    /// <summary>Notifications need two users on one service, so this runs on the test's own service.</summary>
    public class NotificationScreenTests : IClassFixture<ApiFixture>
    {
        private readonly string api;

        public NotificationScreenTests(ApiFixture service) => api = service.Url;

        [Fact]
        public void ApplicationReachesTheOwnerAndTheDecisionTheApplicant()
        {
            var applied = Phone.Steps(Phone.RunOn(api, "tom.hughes",
                "drawer home_Menu", "tab 1", "search Mobile design", "submit", "tap tvWorkName 0", "tap fab", "dialog ACCEPT"));
            // After ACCEPT at step 7, the confirmation shows that Tom's application went through.
            Assert.Contains("It's done!", applied[7]);

            var owner = Phone.Steps(Phone.RunOn(api, "asha.rao",
                "tap imageviewnotification", "tap tvUserNotificationName 0", "check check_applicant 0", "tap btnApprove", "menu home", "back"));
            // The notification count is read from the screen rather than fixed, because it depends
            // on what the shared service already holds. The later asserts expect one fewer row
            // after the approval.
            var listed = int.Parse(Regex.Match(owner[1], @"ListView notification \((\d+) rows").Groups[1].Value);
            Assert.Contains($"ListView notification ({listed - 1} rows)", owner[5]);
            // Back on Main, whose menu is built by now, the badge counts what is left.
            Assert.Contains($"textviewnotification \"{listed - 1}\"", owner[6]);
            // The doubled backslash means the captured text holds a literal backslash-n between
            // the work title and the message.
            Assert.Contains("[0]\n    TextView tvUserNotificationName \"Mobile design system : \\nPlease take a minute and evaluate tom.hughes@obmevo.example for the work you created\"", owner[1]);
            Assert.Contains("\"Xamarin push notifications : \\nPlease take a minute and evaluate tom.hughes@obmevo.example, sanjay.patel@obmevo.example & priya.nair@obmevo.example for", owner[1]);
            Assert.Contains("txtShortlistJobTitle \"128: Mobile design system\"", owner[2]);
            Assert.Contains("check_applicant \"Tom Hughes\" [x] (disabled)", owner[4]);
            Assert.DoesNotContain("Mobile design system", owner[5]);

            // The applicant's list shows the owner's approval, and closing row 0 deletes it.
            var applicant = Phone.Steps(Phone.RunOn(api, "tom.hughes", "tap imageviewnotification", "tap imgCloseUserNotification 0"));
            Assert.Contains("\"Mobile design system : \\nYour Application has been approved by the Asha Rao\"\n    ImageView imgCloseUserNotification", applicant[1]);
            Assert.Contains("snackbar: \"User notification deleted successfully.\"", applicant[2]);
            Assert.DoesNotContain("Mobile design system", applicant[2]);
        }
    }
}
