/*
 * Drives the app through scripted starts and checks the find-work screens: paging the two tabs,
 * searching with suggestions, filtering, work details with apply, and the list of applied work.
 * Each test runs one start for a user and then cuts the printed output with After, so each
 * assertion looks only at the screen text printed after one given command.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace ObmeVo.Accelerate.Tests.Screens
{
    // Through the start: find work, filters, work details and apply, work applied.
    public class FindWorkTests
    {
        // What the screen showed after the command.
        private static string After(string screen, string command, int nth = 1)
        {
            // Finds the nth occurrence of the command as a line of its own: each pass starts one
            // character after the previous hit, so in a script with two submits, nth=1 lands on
            // the first one and nth=2 on the second.
            var at = -1;
            for (var i = 0; i < nth; i++) at = screen.IndexOf("> " + command + "\n", at + 1);
            Assert.True(at >= 0, "no command " + command + " in\n" + screen);
            // The slice runs up to the next prompt line, or to the end of the output after the
            // last command.
            var end = screen.IndexOf("\n> ", at + 1);
            return end < 0 ? screen.Substring(at) : screen.Substring(at, end - at);
        }

        [Fact]
        public void FindWorkPagesTheTabsAndSearchesWithSuggestions()
        {
            var screen = Phone.Run("asha.rao", "drawer home_Menu", "tab 1", "scroll work_list_recycler_view", "scroll work_list_recycler_view",
                "search pay", "suggest 0", "submit", "search zzzqqq", "submit");

            // Best Fit is the selected tab, with 8 results; All Works has 30.
            Assert.Contains("tabs: [Best Fit (8)] \"All Works (30)\"", After(screen, "drawer home_Menu"));
            // Rows are shown five at a time, and the first page holds 20 of the 30. Scrolling
            // loads the rest, so the first scroll shows rows 15-19 of 30 and the second shows rows
            // 25-29.
            Assert.Contains("(rows 0-4 of 20)", After(screen, "tab 1"));
            Assert.Contains("(rows 15-19 of 30)", After(screen, "scroll work_list_recycler_view"));
            Assert.Contains("(rows 25-29 of 30)", After(screen, "scroll work_list_recycler_view", 2));
            // Typing pay lists suggestions, and picking the first one sets the query to a full
            // work name.
            Assert.Contains("[1] \"Payments app login screen\"", After(screen, "search pay"));
            Assert.Contains("query=\"Payment gateway load test\"", After(screen, "suggest 0"));
            var found = After(screen, "submit");
            // The submitted search moves to All Works, with one hit there and none in Best Fit.
            Assert.Contains("tabs: \"Best Fit (0)\" [All Works (1)]", found);
            Assert.Contains("TextView tvWorkName \"Payment gateway load test\"", found);
            Assert.DoesNotContain("txtNoResults", found);
            var none = After(screen, "submit", 2);
            // A search with no hits shows the no-records text and an empty row range.
            Assert.Contains("TextView txtNoResults \"No records found.\"", none);
            Assert.Contains("(rows none of 0)", none);
        }

        [Fact]
        public void FiltersNarrowTheListClearAndBackWithoutAChangeKeepsIt()
        {
            // Ticks the first and the tenth filter values and applies them, then clears and
            // applies again, and finally scrolls, opens the filter and leaves it without a change.
            var screen = Phone.Run("asha.rao", "drawer home_Menu", "tab 1", "menu action_search_openfilter",
                "check chkSearchFilter 0", "check chkSearchFilter 9", "tap apply",
                "menu action_search_openfilter", "tap clear", "tap apply",
                "scroll work_list_recycler_view", "menu action_search_openfilter", "menu home");

            var filters = After(screen, "menu action_search_openfilter");
            Assert.Contains("TextView tvSearchFilter \"Banking|Payments (3)\"", filters);
            Assert.Contains("TextView tvSearchFilter \"Open (25)\"", filters);
            var applied = After(screen, "tap apply");
            Assert.Contains("[All Works (6)]", applied);
            // The filled filter icon marks an applied filter; the outline icon comes back once the
            // filter is cleared.
            Assert.Contains("icon=filter_white_24px\n", applied);
            // Reopening the filter shows both ticks kept from the first apply.
            Assert.Equal(2, Regex.Matches(After(screen, "menu action_search_openfilter", 2), @"\[x\]").Count);
            Assert.DoesNotContain("[x]", After(screen, "tap clear"));
            var cleared = After(screen, "tap apply", 2);
            Assert.Contains("[All Works (30)]", cleared);
            Assert.Contains("icon=filter_white_24px_outline", cleared);
            // Leaving the filter without a change keeps the scrolled position, rows 15-19 of 30.
            Assert.Contains("(rows 15-19 of 30)", After(screen, "menu home"));
        }

        [Fact]
        public void DetailsApplyOnceAndNotTwiceAndNoApplyOnSite()
        {
            var screen = Phone.Run("asha.rao", "drawer home_Menu", "tap tvWorkName 1", "tap fab", "dialog CANCEL", "tap fab", "dialog ACCEPT",
                "back", "tap tvWorkName 1", "tap fab", "dialog ACCEPT",
                "start WorkDetailsActivity", "tap fab", "dialog ACCEPT");

            var details = After(screen, "tap tvWorkName 1");
            Assert.Contains("TextView tvid \"108\"", details);
            Assert.Contains("TextView tvowner \"Meera Iyer\"", details);
            Assert.Contains("TextView tvskills \"Management|Agile Coaching\"", details);
            Assert.Contains("TextView tvjobinitiativename \"Innovation Lab\"", details);
            Assert.Contains("Fab fab", details);
            // The apply dialog quotes the work rules for the user's country: India here, and the
            // UK for the user in the last test.
            Assert.Contains("work rules for India.", After(screen, "tap fab"));
            Assert.DoesNotContain("dialog:", After(screen, "dialog CANCEL"));
            var done = After(screen, "dialog ACCEPT");
            Assert.Contains("snackbar: \"It's done! Work applied successfully.\"", done);
            // Once the work is applied, the apply button is gone from the details.
            Assert.DoesNotContain("Fab fab", done);
            Assert.Contains("activity: WorkSearchActivity", After(screen, "back"));
            // Applying to the same work a second time is refused with the failure snackbar.
            Assert.Contains("snackbar: \"Error. Work acceptance Failed.\"", After(screen, "dialog ACCEPT", 2));
            // Work the service cannot find: loading and applying fail without an uncaught exception; the apply says so.
            Assert.Contains("activity: WorkDetailsActivity", After(screen, "start WorkDetailsActivity"));
            Assert.Contains("snackbar: \"Error. Work acceptance Failed.\"", After(screen, "dialog ACCEPT", 3));
            Assert.DoesNotContain("uncaught exception", screen);

            // For the second user, the first work opens with its details but without the apply
            // button.
            var onSite = After(Phone.Run("priya.nair", "drawer home_Menu", "tap tvWorkName 0"), "tap tvWorkName 0");
            Assert.Contains("TextView tvtitle", onSite);
            Assert.DoesNotContain("Fab fab", onSite);
        }

        [Fact]
        public void WorkAppliedListsTheAppliedWorkAndOpensItWithoutApply()
        {
            var screen = Phone.Run("tom.hughes", "drawer home_Menu", "tap tvWorkName 0", "tap fab", "dialog ACCEPT",
                "menu home", "menu home", "drawer howItWorks_Menu", "scroll work_list_recycler_view", "tap tvWorkName 6", "menu home");

            Assert.Contains("work rules for the UK.", After(screen, "tap fab"));
            var list = After(screen, "drawer howItWorks_Menu");
            Assert.Contains("activity: WorkAppliedActivity", list);
            // The applied list holds seven works and shows the first five rows.
            Assert.Contains("(rows 0-4 of 7)", list);
            Assert.Contains("[0]\n      TextView tvWorkName \"Claims portal accessibility review\"", list);
            var details = After(screen, "tap tvWorkName 6");
            Assert.Contains("activity: WorkDetailsActivity", details);
            Assert.Contains("TextView tvtitle", details);
            Assert.DoesNotContain("Fab fab", details);
            // Opening the seventh work after a scroll and then going home returns to rows 2-6 of
            // 7.
            Assert.Contains("(rows 2-6 of 7)", After(screen, "menu home", 3));
        }
    }
}
