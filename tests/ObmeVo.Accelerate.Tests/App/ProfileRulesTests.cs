/*
 * Checks the skills, feedback and chip-list screens against fakes that record what they receive.
 * The skills test loads a profile through a fake user service, drives the save and delete
 * commands, and compares the profile, the skill list and the recorded calls. The feedback test
 * submits three times, against a fake that accepts, then refuses, then fails, and reads back every
 * notification in order. The chip test measures and lays out a CloseableItemList of fixed-size
 * chips and checks its size and each chip's position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using Android.Content;
using Android.Views;
using ObmeVo.Accelerate.Core.ViewModel;
using ObmeVo.Accelerate.Droid.Controls;
using Xunit;

namespace ObmeVo.Accelerate.Tests.App
{
    /// <summary>The rules skills and interests and have your say rest on: the kept profile, the skill chips' rows, the feedback request.</summary>
    public class ProfileRulesTests
    {
        /// <summary>A profile service that answers with the codes the test sets and keeps what it is sent.</summary>
        private sealed class ProfileUserService : IUserService
        {
            public UserProfile Profile { get; set; }
            /// <summary>
            /// Returned as ResponseCode by every save and delete. The default of 1 is the accepted
            /// answer; the last step of the first test sets 0 to get a refusal.
            /// </summary>
            public int Answer { get; set; } = 1;
            /// <summary>
            /// Holds both kinds of call. A save adds a List&lt;JobDomainTech&gt;, and a delete adds
            /// the JobDomainTech itself, which is why the test tells them apart with Assert.IsType
            /// and Assert.Same.
            /// </summary>
            public List<object> Sent { get; } = new List<object>();

            public Task<UserProfile> GetUserProfile() => Task.FromResult(Profile);

            public Task<OperationResponse> SaveInterestArea(UserProfile userProfile)
            {
                // ToList copies the interests as they are at the call, so later changes to the
                // profile do not alter what was recorded.
                Sent.Add(userProfile.UserInterest.ToList());
                return Task.FromResult(new OperationResponse { ResponseCode = Answer });
            }

            public Task<OperationResponse> DeleteInterestArea(JobDomainTech jobDomainTech)
            {
                Sent.Add(jobDomainTech);
                return Task.FromResult(new OperationResponse { ResponseCode = Answer });
            }
        }

        /// <summary>Keeps the feedback it is sent and answers with the reply the test sets.</summary>
        private sealed class KeptFeedbackService : IFeedbackService
        {
            public OperationResponse Reply { get; set; } = new OperationResponse { ResponseCode = 1 };
            public List<FeedbackRequest> Sent { get; } = new List<FeedbackRequest>();

            public Task<OperationResponse> SaveFeedback(FeedbackRequest request)
            {
                Sent.Add(request);
                // A null Reply gives a faulted task, which is how the test stands in for a call
                // that fails rather than one that is refused.
                return Reply == null ? Task.FromException<OperationResponse>(new TimeoutException()) : Task.FromResult(Reply);
            }
        }

        /// <summary>A skill chip of a fixed size, 110 by 40.</summary>
        private sealed class Chip : View
        {
            public Chip() : base(new ContextWrapper()) { }
            /// <summary>
            /// The chip ignores both specs, so the layout arithmetic in the chip test depends only
            /// on 110, 40 and the padding.
            /// </summary>
            protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(110, 40);
        }

        private static JobDomainTech Skill(string name, string type) => new JobDomainTech { Name = name, Type = type };

        [Fact]
        public void SaveAndDeleteKeepTheProfileInStepWithTheService()
        {
            var react = Skill("Technology|Web|React", "T");
            var service = new ProfileUserService { Profile = new UserProfile { UserInterest = new List<JobDomainTech> { react } } };
            // Only the second argument, the profile service, is given; the other four are null.
            var model = new SkillsandInterestViewModel(null, service, null, null, null);
            var messages = new List<string>();
            var errors = new List<string>();
            // Records Message at each change, so Last() reads the outcome of the most recent
            // command.
            model.OnViewModelChanged += () => messages.Add(model.Message);
            model.OnModelValidationError += e => errors.Add(e.Error.FirstOrDefault());
            // Loads react onto the kept profile before any save, so the later checks can see saved
            // and new interests side by side.
            model.LoadUserProfileResultsCommand.Execute(null);

            // Nothing new: the rule stops the save before the service.
            model.SaveInterestCommand.Execute(null);
            Assert.Equal("Please select at least one skill to save.", errors.Last());
            Assert.Empty(service.Sent);

            var python = Skill("Technology|Backend|Python", "T");
            model.InterestList.Add(python);
            // Only the newly picked python reaches the service: the single recorded list is
            // [python], not [react, python].
            model.SaveInterestCommand.Execute(null);
            Assert.Equal(new[] { python }, Assert.IsType<List<JobDomainTech>>(Assert.Single(service.Sent)));
            Assert.Equal("Interest area(s) saved successfully.", messages.Last());
            Assert.True(model.isSaveSuccess);
            // After an accepted save, python is appended after react, both on the profile and in
            // the list the screen binds to.
            Assert.Equal(new[] { react, python }, model.UserSkillandInterestProfile.UserInterest);
            Assert.Equal(new[] { react, python }, model.JobSkillList);

            // The delete passes the very object that was recorded, as Assert.Same shows, and the
            // profile and list then drop it.
            model.DeleteInterestCommand.Execute(react);
            Assert.Same(react, service.Sent.Last());
            Assert.Equal("Interest area deleted successfully.", messages.Last());
            Assert.Equal(new[] { python }, model.UserSkillandInterestProfile.UserInterest);
            Assert.Equal(new[] { python }, model.JobSkillList);

            // A refused delete keeps the interest on the profile.
            service.Answer = 0;
            model.DeleteInterestCommand.Execute(python);
            Assert.Equal(new[] { python }, model.UserSkillandInterestProfile.UserInterest);
        }

        [Fact]
        public void FeedbackSendsTheRatingAndCommentAndReportsTheOutcome()
        {
            var service = new KeptFeedbackService();
            // FeedbackData is expected to arrive as Comments, and RatingID unchanged, in the one
            // request sent.
            var model = new HaveYourSayViewModel(null, null, null, service) { FeedbackData = "Clearer filters", RatingID = 3 };
            var shown = new List<(string, DialogMode)>();
            // The title is ignored, and every dialog answers SUCCESS as if the user confirmed it.
            model.OnNotifyUser += (message, title, mode) => { shown.Add((message, mode)); return Task.FromResult(DialogResult.SUCCESS); };
            // A reset before the submit command was first asked for (as a screen may do when it opens) does not throw.
            model.Reset();

            model.SaveFeedbackCommand.Execute(null);

            var sent = Assert.Single(service.Sent);
            Assert.Equal(("Clearer filters", 3), (sent.Comments, sent.RatingID));
            // Each submit shows three notifications: progress, then the outcome as a snackbar,
            // then hide progress. So the second submit's outcome sits at index 4 (3 to 5) and the
            // third's at index 7 (6 to 8).
            Assert.Equal(new[]
            {
                ("Submitting Feedback. Please wait...", DialogMode.PROGRESS),
                ("Thank you, Feedback submitted succesfully.", DialogMode.SNACKBAR),
                ("", DialogMode.HIDE_PROGRESS),
            }, shown);

            // A refusal shows the service's own message; a failed call says so.
            service.Reply = new OperationResponse { ResponseCode = 0, Message = "Feedback is closed." };
            model.SaveFeedbackCommand.Execute(null);
            Assert.Equal(("Feedback is closed.", DialogMode.SNACKBAR), shown[4]);
            service.Reply = null;
            model.SaveFeedbackCommand.Execute(null);
            Assert.Equal(("Feedback submission failed.", DialogMode.SNACKBAR), shown[7]);
            // Even the failed call ends by hiding the progress.
            Assert.Equal(("", DialogMode.HIDE_PROGRESS), shown.Last());
        }

        [Fact]
        public void ChipListMeasuresAndPlacesItsRowsInsideThePadding()
        {
            // 330 across with padding 10 each side leaves 310: two chips a row, and the last chip is gone.
            var list = new CloseableItemList(new ContextWrapper());
            list.SetPadding(10, 20, 10, 30);
            var chips = new[] { new Chip(), new Chip(), new Chip(), new Chip(), new Chip { Visibility = ViewStates.Gone } };
            foreach (var chip in chips) list.AddView(chip);

            // With the height AtMost 1000, the list reports its content height rather than the
            // 1000 it was offered.
            list.Measure(View.MeasureSpec.MakeMeasureSpec(330, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(1000, MeasureSpecMode.AtMost));
            // The height is the top padding 20, plus two rows of 40, plus the bottom padding 30,
            // which is 130. The width is 330 because the spec is Exactly.
            Assert.Equal((330, 20 + 40 + 40 + 30), (list.MeasuredWidth, list.MeasuredHeight));

            list.Layout(0, 0, list.MeasuredWidth, list.MeasuredHeight);
            // Chips start at the left padding 10 and follow with no gap, at 10 + 110 = 120. A
            // third chip in the row would end at 340, past 330 - 10 = 320, so it wraps to top 20 +
            // 40 = 60. The Gone fifth chip is neither placed nor counted.
            Assert.Equal(new[] { (10, 20), (120, 20), (10, 60), (120, 60) }, chips.Take(4).Select(c => (c.Left, c.Top)));
        }
    }
}
