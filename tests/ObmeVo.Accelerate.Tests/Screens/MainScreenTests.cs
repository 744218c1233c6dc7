/*
 * Runs scripted starts to check the main screen: the greeting and the statistics, the drawer's
 * profile and menu, each screen reached from Main, the information screens, the offline dialog,
 * and the crash report sent on the next start. Phone.Steps cuts the output at each prompt, so
 * step[0] is the screen after launch and step[n] is the screen after the n-th command.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ObmeVo.Accelerate.Tests.Screens
{
    /// <summary>Through the start: Main, the information screens, offline, crash reports.</summary>
    public class MainScreenTests
    {
        [Fact]
        public void MainGreetsFillsTheDrawerAndReachesEveryScreen()
        {
            // Each pair is a command and the activity it must open; the script follows every one
            // with back.
            var moves = new[]
            {
                ("drawer home_Menu", "WorkSearchActivity"), ("drawer howItWorks_Menu", "WorkAppliedActivity"),
                ("drawer workflow_Menu", "WorkCreatedByMeActivity"), ("drawer marketPlace_Menu", "MarketPlaceActivity"),
                ("drawer defaultSchedule_Menu", "SkillsandInterestActivity"), ("drawer haveyoursay_Menu", "HaveYourSayActivity"),
                ("drawer apppinstructions_Menu", "HowItWorksActivity"), ("drawer activityDashboard_Menu", "LegalInformationActvity"),
                ("tap btnAllWorks", "WorkSearchActivity"), ("tap btnPostWork", "PostWorkActivity"),
                ("tap imageviewnotification", "UserNotificationActivity"),
            };
            // The script starts with menu home and then alternates each move with back. So step 1
            // is the open drawer, move i lands in step 2 + 2i and its back in step 3 + 2i; for i =
            // 0 those are steps 2 and 3.
            var step = Phone.Steps(Phone.Run("asha.rao", moves.SelectMany(m => new[] { m.Item1, "back" }).Prepend("menu home").ToArray()));

            Assert.Contains("text_Welcome \"Welcome, Asha!\"", step[0]);
            Assert.Contains("text_NoOfWorksPosted \"34\"\n  TextView text_NoOfWorksInprogress \"5\"\n  TextView text_NoOfWorksCompleted \"4\"\n  TextView text_NoOfWorksPerWeek \"3\"", step[0]);
            Assert.Contains("textviewnotification \"3\"", step[0]);
            Assert.Contains("Button btnPostWork", step[0]);
            // The profile picture must come from the local service's address, followed by a
            // bracketed figure whose first digit is not zero.
            Assert.Matches("circleimage image=http://127.0.0.1:\\d+/accelerate/api/api/Authorization/GetProfilePicture \\([1-9]", step[1]);
            Assert.Contains("userName \"Asha\"\n    TextView userDepartment \"Digital Engineering\"\n    TextView userLocation \"Bangalore\"", step[1]);
            Assert.Contains("item marketPlace_Menu \"Market Place\"", step[1]);
            for (var i = 0; i < moves.Length; i++)
            {
                Assert.StartsWith(moves[i].Item1 + "\nactivity: " + moves[i].Item2, step[2 + 2 * i]);
                Assert.StartsWith("back\nactivity: MainActivity", step[3 + 2 * i]);
            }

            // A user who may not create work: no Post Work, no drawer items for it; "PUNE" shows as "Pune".
            var priya = Phone.Steps(Phone.Run("priya.nair", "menu home"))[1];
            Assert.Contains("userLocation \"Pune\"", priya);
            Assert.DoesNotContain("btnPostWork", priya);
            Assert.DoesNotContain("workflow_Menu", priya);
            Assert.DoesNotContain("marketPlace_Menu", priya);

            // No location in the directory: the drawer shows it empty.
            Assert.Contains("userDepartment \"Data Services\"\n    TextView userLocation\n", Phone.Steps(Phone.Run("anil.menon", "menu home"))[1]);
        }

        [Fact]
        public void HowItWorksMarketPlaceAndLegalInformationShowTheirContent()
        {
            // Steps 1-3 flip the how-it-works image and step 4 goes back; step 5 opens the market
            // place directly and step 6 leaves it; steps 7-12 open legal information, open each
            // card and back out.
            var step = Phone.Steps(Phone.Run("asha.rao",
                "drawer apppinstructions_Menu", "tap IMGHowItWorks", "tap IMGHowItWorks", "back",
                "start MarketPlaceActivity", "back",
                "drawer activityDashboard_Menu", "tap Copyrightscardview", "back", "tap securitypolicycardview", "back", "back"));

            Assert.Contains("IMGHowItWorks image=HomeOne", step[1]);
            Assert.Contains("IMGHowItWorks image=HomeTwo", step[2]);
            Assert.Contains("IMGHowItWorks image=HomeOne", step[3]);
            // Each statistic shown on Main must reappear on the market place under its own name,
            // after three escaped line breaks in the printed text.
            foreach (var (main, market) in new[] { ("NoOfWorksPosted", "TotalWorksPosted"), ("NoOfWorksInprogress", "TotalWorksOngoing"), ("NoOfWorksCompleted", "TotalWorksCompleted"), ("NoOfWorksPerWeek", "AvgWorkAddedPerWeek") })
            {
                var figure = Regex.Match(step[0], "text_" + main + " \"(\\d+)\"").Groups[1].Value;
                Assert.Contains("TextView " + market + " \"\\n\\n\\n" + figure + "\\n", step[5]);
            }
            Assert.Contains("descData \"Copyright", step[8]);
            Assert.Contains("txtdportfolio \"Use this app only for company work.", step[10]);
            // Back from a card returns to legal information, and back from any other screen
            // returns to Main.
            foreach (var (n, activity) in new[] { (4, "MainActivity"), (6, "MainActivity"), (9, "LegalInformationActvity"), (11, "LegalInformationActvity"), (12, "MainActivity") })
                Assert.StartsWith("back\nactivity: " + activity, step[n]);
        }

        [Fact]
        public void OfflineDialogStaysUntilConnectedThenTheScreenGoesOn()
        {
            // On Main: the screens with work lists have a known original behaviour offline.
            var step = Phone.Steps(Phone.Run("asha.rao", "network off", "dialog Retry", "network on", "dialog Retry", "tap btnAllWorks"));

            // The dialog is still there after Retry while the network is off, and it is gone after
            // Retry once the network is on.
            Assert.Contains("dialog: \"No connection\"", step[1]);
            Assert.Contains("dialog: \"No connection\"", step[2]);
            Assert.DoesNotContain("dialog:", step[4]);
            Assert.Contains("text_Welcome \"Welcome, Asha!\"", step[4]);
            Assert.Contains("activity: WorkSearchActivity", step[5]);
        }

        [Fact]
        public void ACrashIsTracedAndSentWithTheStoredMailOnTheNextStart()
        {
            // Three starts share one data folder, so the trace written by the failing start is
            // found by the next start.
            var dataDir = Directory.CreateTempSubdirectory("accelerate-").FullName;
            var traces = Path.Combine(dataDir, "hockeyapp");

            Assert.Contains("activity: MainActivity", Phone.RunIn(dataDir, null, "asha.rao"));
            // A start with no account ends on the no-access screen and leaves exactly one stack
            // trace file.
            Assert.Contains("activity: UnAuthorizedUserActivity", Phone.RunIn(dataDir, null, null));
            Assert.Single(Directory.GetFiles(traces, "*.stacktrace"));

            var next = Phone.RunIn(dataDir, null, "asha.rao");
            // The next start with an account sends the stored trace with that account's mail and
            // the traced exception, and the trace file is then gone.
            Assert.Matches("log: HockeyApp: sending crash report \\d+\\.stacktrace to app .*, contact asha\\.rao@obmevo\\.example: .*AdalException", next);
            Assert.Contains("activity: MainActivity", next);
            Assert.Empty(Directory.GetFiles(traces));
        }
    }
}
