/*
 * Scripts the user asha.rao through the skills-and-interests screen and the have-your-say screen,
 * and checks the screen text captured after each command. Each test passes a command list to
 * Phone.Run and splits the result with Phone.Steps. The asserts index the result by command
 * position: step[1] follows the first command, step[3] the third. Adding or removing a command
 * therefore shifts every later index.
 */
using Xunit;

namespace ObmeVo.Accelerate.Tests.Screens
{
    /// <summary>Through the start: skills and interests, have your say.</summary>
    public class ProfileScreenTests
    {
        [Fact]
        public void InterestAreasAreAddedSavedDeletedAndReset()
        {
            // Agile at command 4 and the second Pyth pick at command 9 hit items that are already
            // present, so steps 5 and 9 show the duplicate toast. The first Pyth pick at command 7
            // adds Python. Mentoring is added with btnadd instead of a pick.
            var step = Phone.Steps(Phone.Run("asha.rao",
                "drawer defaultSchedule_Menu",
                "tap togglebutton",
                "tap savebutton",
                "type autoCompleteTextView Agile",
                "pick autoCompleteTextView 0",
                "type autoCompleteTextView Pyth",
                "pick autoCompleteTextView 0",
                "type autoCompleteTextView Pyth",
                "pick autoCompleteTextView 0",
                "type autoCompleteTextView Mentoring",
                "tap btnadd",
                "tap savebutton",
                "type autoCompleteTextView SQL",
                "pick autoCompleteTextView 0",
                "tap closebtn 2",
                "type autoCompleteTextView Kotlin",
                "tap btnadd",
                "tap btnreset",
                "tap closebtn 0",
                "menu home",
                "drawer defaultSchedule_Menu",
                "type autoCompleteTextView Pyth"));

            // Before any edit, the saved interests show React under Technologies and Agile
            // Coaching under Others, and allskillstext stays hidden until togglebutton is tapped
            // at step 2.
            Assert.Contains("techfilterlbl \"Technologies\"\n  CloseableItemList filter_technologyList\n    TextView labeltxt \"React\"", step[1]);
            Assert.Contains("otherfilterlbl \"Others\"\n  CloseableItemList filter_othersList\n    TextView labeltxt \"Agile Coaching\"", step[1]);
            Assert.DoesNotContain("allskillstext", step[1]);
            Assert.Contains("allskillstext \"Xamarin, C#, Azure, Payments\"", step[2]);
            // Saving at step 3 happens before anything has been picked, so the screen shows the
            // error.
            Assert.Contains("error=\"Please select at least one skill to save.\"", step[3]);
            Assert.Contains("toast: \"Skill:Other|Management|Agile Coaching already selected.So could not be added again!\"", step[5]);
            Assert.Contains("txtFilterText \"Technology|Backend|Python\"", step[6]);
            Assert.Contains("labeltxt \"Python\"", step[7]);
            Assert.Contains("toast: \"Skill:Technology|Backend|Python already selected.So could not be added again!\"", step[9]);
            // Mentoring follows Agile Coaching in the Others list, so the list keeps the order in
            // which items were added.
            Assert.Contains("labeltxt \"Agile Coaching\"\n    ImageButton closebtn\n    TextView labeltxt \"Mentoring\"", step[11]);
            Assert.Contains("snackbar: \"Interest area(s) saved successfully.\"", step[12]);
            Assert.Contains("labeltxt \"SQL Server\"", step[14]);
            // SQL Server, picked at step 14, is removed by closebtn 2 at step 15, and the toast
            // names the removed item.
            Assert.Contains("toast: \"You just deleted SQL Server\"", step[15]);
            Assert.DoesNotContain("labeltxt \"SQL Server\"", step[15]);
            Assert.Contains("labeltxt \"Kotlin\"", step[17]);
            // btnreset at step 18 drops Kotlin, which was added at step 17 but never saved.
            Assert.DoesNotContain("labeltxt \"Kotlin\"", step[18]);
            // Removing React with closebtn 0 is reported by a snackbar, while the SQL Server
            // removal at step 15 was reported by a toast.
            Assert.Contains("snackbar: \"Interest area deleted successfully.\"", step[19]);
            Assert.DoesNotContain("labeltxt \"React\"", step[19]);
            // Saved and deleted on the service: a new visit shows the same.
            Assert.Contains("labeltxt \"Python\"", step[21]);
            Assert.Contains("labeltxt \"Mentoring\"", step[21]);
            Assert.DoesNotContain("labeltxt \"React\"", step[21]);
            // Typing Pyth on the fresh visit offers exactly one suggestion row, and btnadd follows
            // the list.
            Assert.Contains("ListView (1 rows)\n        [0]\n          TextView txtFilterText \"Technology|Backend|Python\"\n  ImageButton btnadd", step[22]);

            // Opened while Main's connection dialog is up, the screen has no profile yet; a typed skill is still taken.
            var offline = Phone.Steps(Phone.Run("asha.rao",
                "network off", "start SkillsandInterestActivity", "type autoCompleteTextView Mentoring", "tap btnadd"));
            // With the network off before the activity starts, the progress bar is still showing
            // after the typing at step 3, so no profile has loaded.
            Assert.Contains("ProgressBar progressBarskilldet", offline[3]);
            Assert.Contains("otherfilterlbl \"Others\"\n  CloseableItemList filter_othersList\n    TextView labeltxt \"Mentoring\"", offline[4]);
            // The add still lists Mentoring and raises no exception, even though no profile has
            // loaded.
            Assert.DoesNotContain("uncaught exception", offline[4]);
        }

        [Fact]
        public void FeedbackIsSubmittedWithItsRatingAndTheFormResets()
        {
            var step = Phone.Steps(Phone.Run("asha.rao",
                "drawer haveyoursay_Menu",
                "tap ivAverage1",
                "type editComment Clearer filters please",
                "tap btnSubmit",
                "type editComment draft",
                "tap btnReset",
                "menu home",
                "drawer haveyoursay_Menu",
                "tap ivBad1",
                "tap btnSubmit"));

            // The trailing newline keeps ratingscore1 from also matching ratingscore1a. Tapping
            // ivAverage1 gives it the "a" image and takes the "a" image away from ivAwesome1.
            Assert.Contains("ivAwesome1 image=ratingscore1\n", step[2]);
            Assert.Contains("ivAverage1 image=ratingscore3a", step[2]);
            Assert.Contains("snackbar: \"Thank you, Feedback submitted succesfully.\"", step[4]);
            // The line must end right after the field name and the optional focus marker, so any
            // leftover comment text would fail the match.
            Assert.Matches("EditText editComment( \\(focused\\))?\n", step[4]);
            // After btnReset the images return to the step 2 state in reverse: ivAwesome1 shows
            // ratingscore1a and ivAverage1 shows plain ratingscore3.
            Assert.Contains("ivAwesome1 image=ratingscore1a", step[6]);
            Assert.Contains("ivAverage1 image=ratingscore3\n", step[6]);
            Assert.Matches("EditText editComment( \\(focused\\))?\n", step[6]);
            // A second visit submits once, to the screen on show.
            Assert.Contains("snackbar: \"Thank you, Feedback submitted succesfully.\"", step[10]);
            // Joining every step makes an exception at any point fail the test.
            Assert.DoesNotContain("uncaught exception", string.Join("", step));
        }
    }
}
