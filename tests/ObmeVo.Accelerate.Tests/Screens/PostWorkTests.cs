/*
 * Checks posting work both through scripted starts and directly on PostJobViewModel. It covers
 * field validation, the three kinds of skill chips, the pickers, the declaration dialog, the post
 * and the reset, the master data cache kept in settings.json, and a post that the service refuses.
 * The numbers beside the script give each command's step index, matching the step[n] used in the
 * assertions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Core.ViewModel;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ObmeVo.Accelerate.Tests.Screens
{
    /// <summary>Post work through the start; and the rules it rests on.</summary>
    public class PostWorkTests
    {
        // The form and PostJobViewModel both ways: typed values reach the posted work, Reset clears the views.
        [Fact]
        public void PostWorkValidatesTakesSkillsAndPickersConfirmsAndPosts()
        {
            // Steps 1 and 2 both tap post: the first opens the form, and the second posts it empty
            // so every error is raised at once.
            var step = Phone.Steps(Phone.Run("asha.rao",
                "tap btnPostWork", "tap btnPostWork",                                          // 1, 2
                "type etTitle Build a dashboard", "type etDescription A reporting dashboard",  // 3, 4
                "type etHours 0",                                                               // 5
                "type autocompletetv Xam", "pick autocompletetv 0",                             // 6, 7
                "type autocompletetv Bank", "pick autocompletetv 0",                            // 8, 9
                "tap closebtn",                                                                 // 10
                "type autocompletetv Gardening", "tap ibaddskill",                              // 11, 12
                "tap tvWorkCat", "pick tvWorkCat 1",                                            // 13, 14
                "tap btnInitiativeDatePicker", "pick tvInitiative 0",                               // 15, 16
                "tap btnPostWork",                                                              // 17
                "type etHours 7.5", "type etHours abc",                                         // 18, 19
                "tap btnPostWork", "dialog CANCEL", "tap btnPostWork", "back",                  // 20-23
                "tap btnPostWork", "dialog ACCEPT",                                             // 24, 25
                "type etTitle Draft", "tap btnReset",                                           // 26, 27
                "type etTitle Draft", "back", "tap btnPostWork",                                // 28-30
                "back", "drawer workflow_Menu"));                                               // 31, 32

            // Every required field reports its own error and the title takes focus; no declaration
            // is asked for.
            foreach (var error in new[] { "etTitle error=\"Please enter title.\" (focused)", "etDescription error=\"Please enter description.\"",
                "etHours error=\"Hours should be greater than 0.\"", "autocompletetv error=\"Please select at least one skill.\"",
                "tvWorkCat error=\"Please select work category.\"" })
                Assert.Contains(error, step[2]);
            Assert.DoesNotContain("dialog:", step[2]);
            // Typing Xam suggests the full three-part technology path, and picking it makes a
            // Technologies chip that shows only the last segment.
            Assert.Contains("txtTitle \"Technology|Mobile|Xamarin\"", step[6]);
            Assert.Contains("txtSelectedTechnologiesLbl \"Technologies\"\nCloseableItemList lstclSelectedTech\n  TextView labeltxt \"Xamarin\"", step[7]);
            // A picked domain goes under Domains and shows the segment after the bar.
            Assert.Contains("txtSelectedDomainLbl \"Domains\"\nCloseableItemList lstclSelectedDomain\n  TextView labeltxt \"Payments\"", step[9]);
            // Closing the only technology chip removes its section heading as well.
            Assert.DoesNotContain("Technologies", step[10]);
            // Free text added with the add button goes under Others.
            Assert.Contains("txtSelectedOthersLbl \"Others\"\nCloseableItemList lstclSelectedOthers\n  TextView labeltxt \"Gardening\"", step[12]);
            Assert.Contains("itemtext \"Data Analysis\"", step[13]);
            Assert.Contains("TextView tvWorkCat \"Data Analysis\"\n", step[14]);
            Assert.Contains("TextView tvInitiative \"Cost Optimisation\"", step[16]);
            // With every other field filled, hours of 0 is the only error left.
            Assert.Contains("etHours \"0\" error=\"Hours should be greater than 0.\"", step[17]);
            Assert.DoesNotContain("error=\"Please", step[17]);
            // With the form valid, posting asks for the declaration, and cancelling it shows the
            // reminder snackbar.
            Assert.Contains("dialog: \"Declaration\"", step[20]);
            Assert.Contains("snackbar: \"Please accept to continue.\"", step[21]);
            // Back cancels the declaration as CANCEL does, and the next post asks again.
            Assert.DoesNotContain("dialog:", step[23]);
            Assert.Contains("dialog: \"Declaration\"", step[24]);
            // The snackbar text is matched exactly as the app prints it, and the group captures
            // the new work's id.
            var posted = System.Text.RegularExpressions.Regex.Match(step[25], "snackbar: \"Its done! Work is sucessfully posted with ID: (\\d+)\"");
            Assert.True(posted.Success, step[25]);
            // A successful post clears every field and all chips and puts focus back on the title.
            foreach (var cleared in new[] { "EditText etTitle (focused)\n", "EditText etDescription\n", "EditText etHours\n", "TextView tvWorkCat\n", "TextView tvInitiative\n" })
                Assert.Contains(cleared, step[25]);
            Assert.DoesNotContain("labeltxt", step[25]);
            Assert.Contains("EditText etTitle (focused)\n", step[27]);
            Assert.Contains("EditText etTitle \"Draft\"", step[28]);
            // After going back and opening a fresh post, the title is empty, whether or not focus
            // is shown.
            Assert.Matches("EditText etTitle( \\(focused\\))?\n", step[30]);
            // The posted work appears in the created-by-me list with Payments and Gardening; the
            // closed technology chip is not among them.
            Assert.Contains("tvWorkName \"Build a dashboard\"\n      TextView tvSkills \"Payments, Gardening\"", step[32]);
            // Typing abc after 7.5 did not replace the hours, so the posted work shows 7.5 Hrs.
            Assert.Contains("tvOldManDays \"7.5 Hrs\"", step[32]);

            // The same free text skill added twice makes one chip.
            var twice = Phone.Steps(Phone.Run("asha.rao", "tap btnPostWork", "type autocompletetv Gardening", "tap ibaddskill",
                "type autocompletetv Gardening", "tap ibaddskill"));
            // Adding the same free text twice leaves a single Gardening chip.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(twice[5], "labeltxt \"Gardening\""));
        }

        [Fact]
        public void MasterDataComesFromTheServiceThenFromTheSettingsCacheForADay()
        {
            // One data folder is shared, so the second and third starts read the settings the
            // first one saved.
            var dataDir = Directory.CreateTempSubdirectory("accelerate-").FullName;
            Assert.Contains("itemtext \"Data Analysis\"", Phone.RunIn(dataDir, null, "asha.rao", "tap btnPostWork", "tap tvWorkCat"));
            var settings = Path.Combine(dataDir, "settings.json");
            // The cached category name is changed in the settings file; a start that then shows
            // the changed name has read the cache and not the service.
            var values = JObject.Parse(File.ReadAllText(settings).Replace("Data Analysis", "Kept Analysis"));
            File.WriteAllText(settings, values.ToString());

            var next = Phone.RunIn(dataDir, null, "asha.rao", "tap btnPostWork", "tap tvWorkCat");
            Assert.Contains("itemtext \"Kept Analysis\"", next);
            Assert.DoesNotContain("Data Analysis", next);

            // The skills are kept for a day from when they were stored; once that has passed, all is loaded again.
            var skills = JObject.Parse((string)values["settings_JobSkills"]);
            // The stored skills carry an Expiry between 23 and 24 hours after now.
            Assert.InRange((DateTime)skills["Expiry"], DateTime.UtcNow.AddHours(23), DateTime.UtcNow.AddHours(24));
            // Moving the expiry a minute into the past makes the next start load from the service
            // again, so the service's category name comes back.
            skills["Expiry"] = DateTime.UtcNow.AddMinutes(-1);
            values["settings_JobSkills"] = skills.ToString();
            File.WriteAllText(settings, values.ToString());
            Assert.Contains("itemtext \"Data Analysis\"", Phone.RunIn(dataDir, null, "asha.rao", "tap btnPostWork", "tap tvWorkCat"));
        }

        // A stand-in service whose every answer is a refusal of the post.
        public class RefusingService : DispatchProxy
        {
            /// <summary>
            /// Every member returns a completed Task&lt;CreateJobResponse&gt;, so only members
            /// expecting that type can be answered.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args) =>
                Task.FromResult(new CreateJobResponse { ResponseCode = 0, Message = "You are not allowed to post work." });
        }

        [Fact]
        public void ARefusedPostShowsTheServiceMessageAndKeepsTheForm()
        {
            // The other three dependencies are null; the refused path is expected not to need
            // them.
            var model = new PostJobViewModel(DispatchProxy.Create<IJobService, RefusingService>(), null, null, null);
            var notices = new List<(string, DialogMode)>();
            model.OnNotifyUser += (m, t, mode) => { notices.Add((m, mode)); return Task.FromResult(DialogResult.OK); };
            // Each required field is filled so validation passes and the post reaches the service.
            model.Title = "t";
            model.Description = "d";
            model.JobSkillList.Add(new JobDomainTech { Name = "x", Type = "O" });
            model.WorkCategory = new JobCategory();
            model.HoursText = "4";

            // The service answers at once, so the outcome is in place by the time Execute returns.
            model.PostJobCommand.Execute(null);

            // The last notice is the service's message shown as a plain message, and an
            // in-progress notice was dismissed along the way.
            Assert.Equal(("You are not allowed to post work.", DialogMode.Message), notices[^1]);
            Assert.Contains(notices, n => n.Item2 == DialogMode.InProgress_Dismiss);
            // The form keeps its title and its one skill, and the operation is no longer marked as
            // in progress.
            Assert.Equal("t", model.Title);
            Assert.Single(model.JobSkillList);
            Assert.False(model.IsOperationInProgress);
        }
    }
}
