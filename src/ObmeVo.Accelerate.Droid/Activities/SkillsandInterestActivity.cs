/*
 * Lets the user view and edit the skill interests on a profile, shown as removable chips in
 * technology, domain and other sections. Chips come from interests in the loaded profile, from the
 * view model's JobSkillList, and from skills the user picks in the autocomplete list or types in;
 * those user-added skills are also held in newSkills until saved. Saving copies newSkills into the
 * view model's InterestList and runs the save command. Closing a pending chip only drops it, while
 * closing any other chip runs the delete command. View model events are attached in OnStart and
 * detached in OnStop, and the profile load starts once, in OnAccelerateResumeSuccess, with its
 * result read when the load command becomes executable again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Core.ViewModel;
using ObmeVo.Accelerate.Droid.Adaptors;
using ObmeVo.Accelerate.Droid.Controls;
using ObmeVo.Accelerate.Droid.Extensions;
using GalaSoft.MvvmLight;

namespace ObmeVo.Accelerate.Droid.Activities
{
	/// <summary>
	/// Skillsand interest activity.
	/// </summary>
	[Activity(Label = "@string/activity_title_skillsandinterest", ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = false)]
    public class SkillsandInterestActivity : BaseActivity
    {
        /// <summary>
        /// Every skill currently shown as a chip, whether saved or pending; emptied whenever the
        /// sections are rebuilt.
        /// </summary>
        private readonly List<JobDomainTech> selectedSkills = new List<JobDomainTech>();
        /// <summary>
        /// Skills added on this screen and not yet saved; these are what a save sends and what a
        /// rebuild puts back.
        /// </summary>
        private readonly List<JobDomainTech> newSkills = new List<JobDomainTech>();
        private LinearLayout allSkillsLayout;
        private ImageButton ibtoggle;

        private AutoCompleteAdapter<JobDomainTech> actAdapter;
        private AutoCompleteTextView autoComplete;
        private CloseableItemList closeableTechList;
        private CloseableItemList closeableDomList;
        private CloseableItemList closeableOthersList;

        private TextView txtAllSkillsLbl;
        private TextView txtTechSkillLbl;
        private TextView txtDomainSkillLbl;
        private TextView txtOthersSkillLbl;

        private ImageButton ibaddskill;
        private Button btnSaveInterest;
        private Button btnReset;

        /// <summary>
        /// Profile from the last finished load; it stays null until then, which is also the case
        /// OnStart checks for before re-attaching the load handler.
        /// </summary>
        private UserProfile _userProfile;
        /// <summary>
        /// Set once the master-data and profile loads have been started, so later resumes do not
        /// start them again.
        /// </summary>
        private bool isDataLoaded;
        /// <summary>
        /// Skill from the last close on a non-pending chip, kept while its delete runs.
        /// </summary>
        private JobDomainTech clearedSkill;
        private CloseableItemList.CloseableItem clearedCloseableItem;

        public SkillsandInterestViewModel SkillsandInterestViewModel
        {
            get { return App.Locator.SkillsandInterestViewModel; }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            txtAllSkillsLbl = FindViewById<TextView>(Resource.Id.allskillstext);
            autoComplete = FindViewById<AutoCompleteTextView>(Resource.Id.autoCompleteTextView);
            // Suggestions are bound to the view model's SkillList and display each skill's Name.
            autoComplete.Adapter = actAdapter = new AutoCompleteAdapter<JobDomainTech>(this, Resource.Layout.AutoCompleteItem, Resource.Id.txtFilterText, SkillsandInterestViewModel.SkillList, a => a.Name);
            autoComplete.ItemClick += Ac_ItemClick;

            closeableTechList = FindViewById<CloseableItemList>(Resource.Id.filter_technologyList);
            closeableDomList = FindViewById<CloseableItemList>(Resource.Id.filter_domainList);
            closeableOthersList = FindViewById<CloseableItemList>(Resource.Id.filter_othersList);
           
            txtTechSkillLbl = FindViewById<TextView>(Resource.Id.techfilterlbl);
            txtDomainSkillLbl = FindViewById<TextView>(Resource.Id.domainfilterlbl);
            txtOthersSkillLbl = FindViewById<TextView>(Resource.Id.otherfilterlbl);
            ibaddskill = FindViewById<ImageButton>(Resource.Id.btnadd);
            btnSaveInterest = FindViewById<Button>(Resource.Id.savebutton);
            btnReset = FindViewById<Button>(Resource.Id.btnreset);
            btnSaveInterest.Click += BtnSaveInterest_Click;
            btnReset.Click += BtnReset_Click;
            
            // Blank or whitespace-only text is ignored; any other text becomes a new skill of the
            // "other" type, and AddSkillToView rejects it if it is a duplicate.
            ibaddskill.Click += (s, e) =>
            {
                if (string.IsNullOrWhiteSpace(autoComplete.Text)) return;
                AddSkillToView(new JobDomainTech
                {
                    Name = autoComplete.Text,
                    Type = SkillsandInterestViewModel.SkillCodeOther
                }, true);
            };
            autoComplete.Click += (s, e) => { autoComplete.RequestFocus(); };
            allSkillsLayout = FindViewById<LinearLayout>(Resource.Id.linearlayout_top);
            // The full skill summary starts collapsed; ToggleSkills expands it.
            allSkillsLayout.Visibility = ViewStates.Gone;
            ibtoggle = FindViewById<ImageButton>(Resource.Id.togglebutton);
            ibtoggle.Click += ToggleSkills;
        }

        protected override int LayoutResource => Resource.Layout.SkillandInterestLayout;

        /// <summary>
        /// Sets the platform parameters on view model.
        /// </summary>
        protected override void SetPlatformParametersOnViewModel()
        {
            SkillsandInterestViewModel.PlatformParameters = new Microsoft.IdentityModel.Clients.ActiveDirectory.PlatformParameters(this);
        }

        private void BtnReset_Click(object sender, EventArgs e)
        {
            // Pending skills are dropped before the reset runs, so if the reset leads to
            // OnViewModelChanged, those chips are not put back.
            for (var i = newSkills.Count - 1; i > -1; i--)
            {
                newSkills.RemoveAt(i);
            }

            SkillsandInterestViewModel.ResetCommand.Execute(null);
        }

        /// <summary>
        /// Callback to register for the events of for ViewModel
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            // These handlers are detached again in OnStop, so view model events only reach a
            // started screen.
            SkillsandInterestViewModel.OnModelValidationError += SkillsandInterestViewModel_OnModelValidationError;
            SkillsandInterestViewModel.OnViewModelChanged += SkillsandInterestViewModelOn_OnViewModelChanged;
            // A profile load that a stop cut off is listened to again, and one that ended meanwhile
            // is shown now.
            if (isDataLoaded && _userProfile == null)
            {
                SkillsandInterestViewModel.LoadUserProfileResultsCommand.CanExecuteChanged += OnUserProfileExecuteChanged;
                OnUserProfileExecuteChanged(this, EventArgs.Empty);
            }
            HideSoftKeyBoard();
        }

        /// <summary>
        /// Rebuilds all three sections from scratch: every section is hidden and emptied first, and
        /// the shown chips forgotten, so chips are never doubled when this runs again.
        /// </summary>
        private void SkillsandInterestViewModelOn_OnViewModelChanged()
        {
            selectedSkills.Clear();
            foreach (var skilltype in new[]
            {
                SkillsandInterestViewModel.SkillCodeTechnology, SkillsandInterestViewModel.SkillCodeDomain,
                SkillsandInterestViewModel.SkillCodeOther
            })
            {
                var skillControls = GetSkillControls(skilltype);
                skillControls.Item1.Visibility = ViewStates.Gone;
                skillControls.Item2.RemoveAllViews();
            }

            // A skill whose Type is not one of the three codes makes GetSkillControls throw here.
            foreach (var skill in SkillsandInterestViewModel.JobSkillList)
                AddSkillToView(skill);


            // After a save that set isSaveSuccess, pending skills are dropped and the flag is
            // cleared. Otherwise they are re-added as chips so a rebuild keeps unsaved choices.
            // They are re-added without isNewAdd, so newSkills does not grow while it is being
            // enumerated.
            if (newSkills != null && newSkills.Count > 0)
            {
                if (SkillsandInterestViewModel.isSaveSuccess)
                {
                    SkillsandInterestViewModel.isSaveSuccess = false;

                    for (var i = newSkills.Count - 1; i > -1; i--)
                    {
                        newSkills.RemoveAt(i);
                    }
                }
                else
                {
                    foreach (var skill in newSkills)
                        AddSkillToView(skill);
                }
            }

            var sview = FindViewById<ScrollView>(Resource.Id.scrollview_profile);
            
            // Each rebuild scrolls the page back to the top.
            sview.SmoothScrollTo(0, 0);

            // Only a non-blank view model message is shown, as a long snackbar.
            if (!string.IsNullOrWhiteSpace(SkillsandInterestViewModel.Message))
            {
                ShowToastMessage(SkillsandInterestViewModel.Message);
            }
        }

        private void SkillsandInterestViewModel_OnModelValidationError(ModelValidationError e)
        {
            // Only InterestList errors are displayed, using the first message as the autocomplete
            // field's error; errors for other properties are ignored.
            switch (e.Property)
            {
                case nameof(SkillsandInterestViewModel.InterestList):
                    autoComplete.Error = e.Error.First();
                    break;
            }
        }

        private void ShowToastMessage(string msg)
        {
            // The snackbar is anchored to the window content and restyled to light green with
            // black text.
            Snackbar snackBar = Snackbar.Make(FindViewById(Android.Resource.Id.Content), msg, Snackbar.LengthLong);
            snackBar.View.SetBackgroundColor(Color.LightGreen);
            TextView tv = (TextView)snackBar.View.FindViewById(Resource.Id.snackbar_text);
            tv.SetTextColor(Color.Black);
            snackBar.Show();
        }

        /// <summary>
        /// Callback to de-register from the events of the ViewModel
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();

            SkillsandInterestViewModel.OnModelValidationError -= SkillsandInterestViewModel_OnModelValidationError;
            SkillsandInterestViewModel.OnViewModelChanged -= SkillsandInterestViewModelOn_OnViewModelChanged;
            // The profile-load handler is added in OnAccelerateResumeSuccess, so removing it here
            // stops late results from reaching a stopped screen; OnStart adds it again while the
            // profile is not shown.
            SkillsandInterestViewModel.LoadUserProfileResultsCommand.CanExecuteChanged -= OnUserProfileExecuteChanged;
           
        }

        private ProgressBar _progressBar;
        /// <summary>
        /// Found on first use and cached in _progressBar.
        /// </summary>
        private ProgressBar ProgressBarSkillDetails
        {
            get { return _progressBar ?? (_progressBar = FindViewById<ProgressBar>(Resource.Id.progressBarskilldet)); }
        }

        /// <summary>
        /// BtnSaveInterest_Click event implementation
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void BtnSaveInterest_Click(object sender, EventArgs e)
        {
            // The flag is cleared first, so a success left over from an earlier save cannot make
            // the next rebuild drop the pending skills.
            SkillsandInterestViewModel.isSaveSuccess = false;
            ProgressDialog progressDialog = new ProgressDialog(this);
            progressDialog.SetMessage(GetString(Resource.String.saveprofilemessage));
            progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            progressDialog.Indeterminate = true;
            progressDialog.Show();

            // InterestList is replaced rather than appended to, so it holds exactly the pending
            // skills and no saved interests are sent again.
            SkillsandInterestViewModel.InterestList.Clear();

            newSkills.ForEach(interestArea => SkillsandInterestViewModel.InterestList.Add(interestArea));

            // The dialog closes when the command becomes executable again.
            CancelWhenDone(progressDialog, SkillsandInterestViewModel.SaveInterestCommand);
            SkillsandInterestViewModel.SaveInterestCommand.Execute(null);
            HideSoftKeyBoard();
        }

        private void HideSoftKeyBoard()
        {
            ((InputMethodManager)GetSystemService(Context.InputMethodService)).HideSoftInputFromWindow(
                autoComplete.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// Adds a chip for the skill to the section for its type and makes that section visible;
        /// the autocomplete text is cleared in every case. With isNewAdd, a duplicate is rejected
        /// with a toast and nothing else changes; otherwise the skill is also recorded in
        /// newSkills.
        /// </summary>
        private void AddSkillToView(JobDomainTech skill, bool isNewAdd = false)
        {
            autoComplete.Text = "";
            if (isNewAdd && IsInterestAreaAlreadyExists(skill))
            {
                Toast.MakeText(this, $"Skill:{skill.Name} already selected.So could not be added again!",
                    ToastLength.Short).Show();
                return;
            }

            var filterItem = new CloseableItemList.CloseableItem(closeableTechList.Context);
            filterItem.OnClose += FilterItem_OnClose;

            // Only the part after the last '|' is displayed: "A|B|C" shows "C", and a name with no
            // '|' is shown whole.
            var skillName = skill.Name.Split('|').Last();
            
            filterItem.Text = skillName;
            // The skill is stored on the chip's Tag so FilterItem_OnClose can recover it.
            filterItem.Tag = skill.ToJavaObject();

            var skillControls = GetSkillControls(skill.Type);
            skillControls.Item2.AddView(filterItem);
            skillControls.Item2.Visibility = skillControls.Item1.Visibility =
                ViewStates.Visible;

            selectedSkills.Add(skill);
            if (isNewAdd) newSkills.Add(skill);
        }
        /// <summary>
        /// Counts a skill as a duplicate if a pending skill or a saved interest has the same Name
        /// and Type. Before the profile is loaded, or when it has no interest list, no saved
        /// interest counts.
        /// </summary>
        private bool IsInterestAreaAlreadyExists(JobDomainTech skill)
        {
            var skillExists = false;
            // Names and types are compared exactly, so "java" and "Java" are not treated as
            // duplicates.
            var newSkillIndex = newSkills.FindIndex(s => s.Name == skill.Name && s.Type == skill.Type);
            var existingSkillsCount =
                _userProfile?.UserInterest?.Where(s => s.Name == skill.Name && s.Type == skill.Type).Count() ?? 0;
            if (newSkillIndex > -1 || existingSkillsCount > 0)
            {
                skillExists = true;
            }
            return skillExists;
        }
        private void Ac_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The adapter maps the clicked position to its skill; picking from the list counts as
            // a new add and goes through the duplicate check.
            var selectedItem = actAdapter[e.Position];
            AddSkillToView(selectedItem, true);
        }

        /// <summary>
        /// Maps a type code to its section's label and chip list; an unknown code throws
        /// InvalidOperationException with a resource message.
        /// </summary>
        private Tuple<TextView, CloseableItemList> GetSkillControls(string skilltype)
        {
            if (skilltype == SkillsandInterestViewModel.SkillCodeTechnology)
            {
                return new Tuple<TextView, CloseableItemList>(txtTechSkillLbl, closeableTechList);
            }
            if (skilltype == SkillsandInterestViewModel.SkillCodeDomain)
            {
                return new Tuple<TextView, CloseableItemList>(txtDomainSkillLbl, closeableDomList);
            }
            if (skilltype == SkillsandInterestViewModel.SkillCodeOther)
            {
                return new Tuple<TextView, CloseableItemList>(txtOthersSkillLbl, closeableOthersList);
            }
            throw new InvalidOperationException(GetString(Resource.String.jobskillinvalidoperationmsg));
        }

        /// <summary>
        /// A chip that matches a pending skill by Name, OrderType and Type is removed locally, with
        /// no server call. Any other chip is treated as saved: the delete command runs with its
        /// skill behind a progress dialog, and this method leaves the chip on screen.
        /// </summary>
        private void FilterItem_OnClose(CloseableItemList.CloseableItem closeableItem)
        {
            clearedCloseableItem = closeableItem;
            clearedSkill = closeableItem.Tag.ToNetObject<JobDomainTech>();
            var skillControls = GetSkillControls(clearedSkill.Type);
            var skill =
                newSkills.Find(
                    i => i.Name == clearedSkill.Name && i.OrderType == clearedSkill.OrderType && i.Type == clearedSkill.Type);
            if (skill != null)
            {
                selectedSkills.Remove(clearedSkill);

                // The section is hidden only when no remaining selected skill has this type.
                if (selectedSkills.All(interestArea => interestArea.Type != clearedSkill.Type))
                    skillControls.Item2.Visibility = skillControls.Item1.Visibility = ViewStates.Gone;

                Toast.MakeText(this, $"You just deleted {closeableItem.Text}", ToastLength.Short).Show();
                skillControls.Item2.RemoveView(closeableItem);
                newSkills.Remove(skill);
            }
            else
            {
                ProgressDialog progressDialog = new ProgressDialog(this);
                progressDialog.SetMessage(GetString(Resource.String.deleteinterestmessage));
                progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                progressDialog.Indeterminate = true;
                progressDialog.Show();

                CancelWhenDone(progressDialog, SkillsandInterestViewModel.DeleteInterestCommand);
                SkillsandInterestViewModel.DeleteInterestCommand.Execute(clearedSkill);
                HideSoftKeyBoard();
            }
        }

        /// <summary>
        /// Handles clicks of the menu item.
        /// </summary>
        /// <param name="item">Menu item.</param>
        /// <returns><code>true</code> if a click was handled.</returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            switch (item.ItemId)
            {
                // Respond to the action bar's Up/Home button
                case Android.Resource.Id.Home:
                    SkillsandInterestViewModel.GoBack();
                    return true;

                // The edit item is reported as handled without doing anything here.
                case Resource.Id.menu_editprofilemenu_edit:
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// The loads start only on the first success. The profile handler is attached before
        /// Execute, so a change raised during the call is not missed.
        /// </summary>
        protected override void OnAccelerateResumeSuccess()
        {
            if (!isDataLoaded)
            {
                SkillsandInterestViewModel.LoadMasterDataCommand.Execute(null);
                SkillsandInterestViewModel.LoadUserProfileResultsCommand.CanExecuteChanged += OnUserProfileExecuteChanged;
                SkillsandInterestViewModel.LoadUserProfileResultsCommand.Execute(null);
                isDataLoaded = true;
            }
            HideSoftKeyBoard();
        }

        private void OnUserProfileExecuteChanged(object sender, EventArgs e)
        {
            // Acts only once the load command can run again. A null profile leaves the chips
            // unchanged, but the progress bar is still hidden.
            if (SkillsandInterestViewModel.LoadUserProfileResultsCommand.CanExecute(null))
            {
                _userProfile = SkillsandInterestViewModel.UserSkillandInterestProfile;

                if (_userProfile != null)
                {
                    if (_userProfile.UserSkillSet != null && _userProfile.UserSkillSet.Count > 0)
                    {
                        // The summary label is set only when the profile has skills; otherwise it
                        // keeps its current text.
                        txtAllSkillsLbl.Text = GetSkillDetails(_userProfile.UserSkillSet);
                    }

                    if (_userProfile.UserInterest != null && _userProfile.UserInterest.Count > 0)
                    {
                        foreach (var skill in _userProfile.UserInterest)
                        {
                            AddSkillToView(skill);
                        }
                    }
                }
                ProgressBarSkillDetails.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Joins the display part of each name with ", " and then cuts from the last comma, so
        /// ["X|Java", "C#"] gives "Java, C#". A null or empty list gives an empty string.
        /// </summary>
        private string GetSkillDetails(IList<JobDomainTech> userSkillList)
        {
            var skillList = string.Empty;
            if (userSkillList != null && userSkillList.Count > 0)
            {
                foreach (var skill in userSkillList)
                {
                    skillList += skill.Name.Split('|').Last() + ", ";
                }
                return skillList.Remove(skillList.LastIndexOf(","));
            }

            return skillList;
        }

        /// <summary>
        /// Switches the summary between shown and hidden and swaps the icon to match.
        /// </summary>
        private void ToggleSkills(object sender, EventArgs e)
        {
            if (allSkillsLayout.Visibility.Equals(ViewStates.Gone))
            {
                allSkillsLayout.Visibility = ViewStates.Visible;
                ibtoggle.SetImageResource(Resource.Mipmap.ic_collapse);
            }
            else
            {
                allSkillsLayout.Visibility = ViewStates.Gone;
                ibtoggle.SetImageResource(Resource.Mipmap.ic_expand);
            }
        }

    }
}
