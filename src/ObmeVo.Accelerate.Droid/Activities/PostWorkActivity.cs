/*
 * Runs the screen for posting a job, tying its edit fields, pickers and skill chips to the shared
 * PostJobViewModel from App.Locator. OnCreate looks up the controls and binds them once. OnStart
 * attaches the view model's validation, notification and focus events, and OnStop detaches them,
 * so only a started screen reacts. Added skills reach the screen only through JobSkillList change
 * events, which create closeable chips in one of three labelled lists chosen by skill type "T",
 * "D" or "O". Closing a chip removes its skill from that list. OnDestroy detaches the bindings and
 * the list handler, then resets the view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Ioc;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Core.ViewModel;
using ObmeVo.Accelerate.Droid.Adaptors;
using ObmeVo.Accelerate.Droid.Controls;
using ObmeVo.Accelerate.Droid.Extensions;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Action = System.Action;
using Android.Graphics;
using Android.Util;

namespace ObmeVo.Accelerate.Droid.Activities
{

    [Android.App.Activity(Label = "@string/activity_title_postwork",
                 ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait,
                 MainLauncher = false)
    ]
    class PostWorkActivity : BaseActivity
    {
        /// <summary>
        /// Text box for entering skills; its suggestions come from _actAdapter over
        /// PostJobViewModel.SkillList, shown by Name.
        /// </summary>
        public AutoCompleteTextView autoComplete { get; set; }

        private AutoCompleteAdapter<JobDomainTech> _actAdapter;

        /// <summary>
        /// One chip list per skill type, each paired with a label in GetSkillControls. A list and
        /// its label become visible when a chip is added, and are hidden once no skill of that type
        /// remains.
        /// </summary>
        private CloseableItemList _closeableTechList;
        private CloseableItemList _closeableDomList;
        private CloseableItemList _closeableOthersList;

        private TextView txtTechSkillLbl;
        private TextView txtDomainSkillLbl;
        private TextView txtOthersSkillLbl;

        private ImageButton _ibaddskill;

        public EditText edTitle { get; set; }

        public EditText edDesc { get; set; }

        public EditText edHours { get; set; }

        public TextView tvWorkCat { get; set; }
        public TextView tvInitiative { get; set; }

        private Button _btnPostWork;

        private Button _btnReset;

        /// <summary>
        /// Filled in BindControlsToVM and emptied in OnDestroy, which detaches each binding.
        /// </summary>
        private List<Binding<string, string>> _bindingInfoList;
        private NotifyCollectionChangedEventHandler _jobSkillListChanged;
        private View _currentView;
        /// <summary>
        /// Root content view, looked up on first use and cached; snackbars and dialogs are anchored
        /// to it.
        /// </summary>
        public View CurrentView
        {
            get => _currentView ?? (_currentView = FindViewById<View>(Android.Resource.Id.Content));
        }

        private Android.App.ProgressDialog _progressDialog;
        /// <summary>
        /// Cleared before each post attempt and set by the first validation error that takes focus,
        /// so each attempt moves focus at most once.
        /// </summary>
        private bool _setfocusonErroredInput;

        /// <summary>
        /// Shared instance from the locator, so its state outlives this activity until ResetCommand
        /// runs.
        /// </summary>
        public PostJobViewModel PostJobViewModel
        {
            get { return App.Locator.PostJobViewModel; }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            BindControlsToVM();
        }

        protected sealed override int LayoutResource => Resource.Layout.postworkActivity;

        protected override void SetPlatformParametersOnViewModel()
        {
            PostJobViewModel.PlatformParameters = new PlatformParameters(this);
        }

        /// <summary>
        /// Handles the view model's requests to notify the user, by mode. Only OkCancel returns the
        /// dialog service's answer. Every other mode returns DialogResult.Ok, and Information does
        /// so once the message box has been awaited. Unknown modes throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private async Task<DialogResult> PostJobViewModel_OnNotifyUser(string msg, string title, DialogMode mode)
        {
            // mode => see also droid impl of IDialogService!
            switch (mode)
            {
                case DialogMode.Ok:
                    // Ok shows msg as a long snackbar with green background and black text; title
                    // is not shown.
                    var snack = Snackbar.Make(CurrentView, msg, Snackbar.LengthLong);
                    snack.View.SetBackgroundColor(Color.LightGreen);
                    snack.View.FindViewById<TextView>(Resource.Id.snackbar_text).SetTextColor(Color.Black);
                    snack.Show();
                    break;
                case DialogMode.Information:
                    await SimpleIoc.Default.GetInstance<IDialogService<View>>().ShowMessageBox(CurrentView, "", msg);
                    break;
                case DialogMode.OkCancel:
                    // msg and title are ignored here; the declaration title and content come from
                    // string resources.
                    return await SimpleIoc.Default.GetInstance<IDialogService<View>>().ShowDeclaration(CurrentView, Resource.String.declarationtitle, Resource.String.declarationcontent);
                case DialogMode.Progress:
                    // The dialog is kept so that a later DisposeProgress can dismiss it.
                    _progressDialog = Android.App.ProgressDialog.Show(this, title, msg, true);
                    break;
                case DialogMode.DisposeProgress:
                    // The null check makes DisposeProgress a no-op when no progress dialog is
                    // showing.
                    _progressDialog?.Dismiss();
                    _progressDialog = null;
                    break;
                default: throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }
            return DialogResult.Ok;
        }

        /// <summary>
        /// Mirrors OnStart, so each start/stop cycle adds and removes exactly one subscription per
        /// event on the long-lived view model.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            // detach event
            PostJobViewModel.OnModelValidationError -= PostJobViewModel_OnModelValidationError;
            PostJobViewModel.OnNotifyUser -= PostJobViewModel_OnNotifyUser;
            PostJobViewModel.OnSetFocus -= PostJobViewModel_OnSetFocus;
        }

        protected override void OnStart()
        {
            base.OnStart();
            // attach on events
            PostJobViewModel.OnModelValidationError += PostJobViewModel_OnModelValidationError;
            PostJobViewModel.OnNotifyUser += PostJobViewModel_OnNotifyUser;
            PostJobViewModel.OnSetFocus += PostJobViewModel_OnSetFocus;
        }

        /// <summary>
        /// Only the "Title" name is handled; every other name is ignored.
        /// </summary>
        private void PostJobViewModel_OnSetFocus(string name)
        {
            if (name == "Title")
                (edTitle).RequestFocus();
        }

        /// <summary>
        /// Focuses the view only if it has an error and no earlier error in this post attempt took
        /// focus. Example: if Title and then Hours fail, Title gets focus and Hours only shows its
        /// message.
        /// </summary>
        private void CheckAndSetFocus(View view, string strerror)
        {
            if (!_setfocusonErroredInput && strerror != null)
            {
                view.RequestFocus();
                _setfocusonErroredInput = true;
            }
        }

        /// <summary>
        /// Maps each property name to its control and shows the first message of e.Error, so that
        /// list must not be empty. Unknown property names are ignored.
        /// </summary>
        private void PostJobViewModel_OnModelValidationError(ModelValidationError e)
        {
            switch (e.Property)
            {
                case "Title":
                    edTitle.Error = e.Error.First();
                    CheckAndSetFocus(edTitle, edTitle.Error);
                    break;
                case "Description":
                    edDesc.Error = e.Error.First();
                    CheckAndSetFocus(edDesc, edDesc.Error);
                    break;
                case "Hours":
                    edHours.Error = e.Error.First();
                    CheckAndSetFocus(edHours, edHours.Error);
                    break;
                case "JobSkillList":
                    autoComplete.Error = e.Error.First();
                    CheckAndSetFocus(autoComplete, autoComplete.Error);
                    break;
                case "WorkCategory":
                    this.tvWorkCat.Error = e.Error.First();
                    CheckAndSetFocus(this.tvWorkCat, tvWorkCat.Error);
                    break;
                case "Initiative":
                    this.tvInitiative.Error = e.Error.First();
                    CheckAndSetFocus(this.tvInitiative, tvInitiative.Error);
                    break;
            }
        }

        /// <summary>
        /// Builds a handler that opens a PopupDropDown over data. Picking an item passes it to
        /// selectedItem, clears the control's error and writes textFormatter's text into it. The
        /// handler fires on a click and whenever the control gains focus, and InputType Null keeps
        /// the keyboard from opening. It is returned so the caller can also attach it to a button.
        /// </summary>
        private EventHandler setupDropdown<T>(ReadOnlyObservableCollection<T> data, TextView uictl, Action<T> selectedItem, Func<T, string> textFormatter, string title)
        {
            EventHandler eventHdlr = (s, e) =>
            {
                var dropDown = new PopupDropDown<T>(data, item =>
                {
                    selectedItem(item);
                    uictl.Error = null;
                    uictl.SetText(textFormatter(item), TextView.BufferType.Normal);
                }, textFormatter);
                dropDown.Title = title;
                var contentView = FindViewById<View>(Android.Resource.Id.Content);

                dropDown.ShowDropdown(contentView);
            };
            uictl.FocusChange += (s, e) =>
            {
                if (e.HasFocus)
                    eventHdlr(s, null);
            };
            uictl.InputType = InputTypes.Null;
            uictl.Click += eventHdlr;
            return eventHdlr;
        }

        /// <summary>
        /// Creates the chip for one skill and clears the text box. The chip shows the part of Name
        /// after the last '|', so "A|B" shows "B" and a name without '|' shows whole. The skill is
        /// stored in Tag so FilterItem_OnClose can get it back. An unknown Type throws from
        /// GetSkillControls.
        /// </summary>
        private CloseableItemList.CloseableItem AddSkillToView(JobDomainTech skill)
        {
            autoComplete.Text = "";
            var filterItem = new CloseableItemList.CloseableItem(_closeableTechList.Context);
            filterItem.OnClose += FilterItem_OnClose;
            var skillName = skill.Name.Split('|').Last();

            filterItem.Text = skillName;
            filterItem.Tag = skill.ToJavaObject();
            var ctls = GetSkillControls(skill.Type);
            ctls.Item2.AddView(filterItem);
            ctls.Item2.Visibility = ctls.Item1.Visibility = ViewStates.Visible;
            return filterItem;
        }

        /// <summary>
        /// Returns the label and chip list for a type code; any other value, including null, throws
        /// InvalidOperationException.
        /// </summary>
        private Tuple<TextView, CloseableItemList> GetSkillControls(string skilltype)
        {
            if (skilltype == "T")
                return new Tuple<TextView, CloseableItemList>(txtTechSkillLbl, _closeableTechList);
            if (skilltype == "D")
                return new Tuple<TextView, CloseableItemList>(txtDomainSkillLbl, _closeableDomList);
            if (skilltype == "O")
                return new Tuple<TextView, CloseableItemList>(txtOthersSkillLbl, _closeableOthersList);
            throw new InvalidOperationException("unknown skilltype");
        }

        /// <summary>
        /// Gets the skill back from the chip's tag and animates the chip away. Only in the callback
        /// is the skill removed from JobSkillList. A removal event carries no NewItems, so the list
        /// handler adds nothing. The type's list and label are hidden when no skill of that type
        /// remains.
        /// </summary>
        private void FilterItem_OnClose(CloseableItemList.CloseableItem closeableItem)
        {
            var skill = closeableItem.Tag.ToNetObject<JobDomainTech>();
            var clearedSkillView = GetSkillControls(skill.Type);

            clearedSkillView.Item2.RemoveFromViewWithAnimation(closeableItem,
                  skill, removedSkill =>
                  {
                      PostJobViewModel.JobSkillList.Remove(removedSkill);
                      if (PostJobViewModel.JobSkillList.All(a => a.Type != removedSkill.Type))
                          clearedSkillView.Item2.Visibility = clearedSkillView.Item1.Visibility = ViewStates.Gone;
                  }
              );
        }

        /// <summary>
        /// Empties all three chip lists and hides their labels; the lists' own visibility is left
        /// as it was.
        /// </summary>
        private void clearAllSkills()
        {
            foreach (var type in new[] { "T", "D", "O" })
            {
                var ctls = GetSkillControls(type);
                ctls.Item1.Visibility = ViewStates.Gone;
                ctls.Item2.RemoveAllViews();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // While an operation is running, every menu item, Home included, is consumed and does
            // nothing.
            if (PostJobViewModel.IsOperationInProgress)
                return true;

            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    PostJobViewModel.GoBack();
                    return true;
                case Resource.Id.action_postwork:
                    // Consumed without action; posting is done by _btnPostWork.
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Detaches the bindings and the skill list handler so the view model stops updating
        /// destroyed views. It then resets the shared view model, so the next instance of this
        /// screen starts empty.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // release bindings
            foreach (var vmbinding in _bindingInfoList)
                vmbinding?.Detach();

            _bindingInfoList.Clear();
            PostJobViewModel.JobSkillList.CollectionChanged -= _jobSkillListChanged;
            PostJobViewModel.ResetCommand.Execute(null);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Master data is reloaded on every resume, not only when the activity is first
            // created.
            PostJobViewModel.LoadMasterDataCommand.Execute(null);
        }

        private void BindControlsToVM()
        {
            autoComplete = FindViewById<AutoCompleteTextView>(Resource.Id.autocompletetv);
            autoComplete.Adapter = _actAdapter = new AutoCompleteAdapter<JobDomainTech>(this, Resource.Layout.Global_ListItem, Resource.Id.txtTitle, PostJobViewModel.SkillList, skill => skill.Name);
            _closeableTechList = FindViewById<CloseableItemList>(Resource.Id.lstclSelectedTech);
            _closeableDomList = FindViewById<CloseableItemList>(Resource.Id.lstclSelectedDomain);
            _closeableOthersList = FindViewById<CloseableItemList>(Resource.Id.lstclSelectedOthers);
            txtTechSkillLbl = FindViewById<TextView>(Resource.Id.txtSelectedTechnologiesLbl);
            txtDomainSkillLbl = FindViewById<TextView>(Resource.Id.txtSelectedDomainLbl);
            txtOthersSkillLbl = FindViewById<TextView>(Resource.Id.txtSelectedOthersLbl);
            _ibaddskill = FindViewById<ImageButton>(Resource.Id.ibaddskill);
            _btnPostWork = FindViewById<Button>(Resource.Id.btnPostWork);
            _btnReset = FindViewById<Button>(Resource.Id.btnReset);

            edTitle = FindViewById<EditText>(Resource.Id.etTitle);
            edDesc = FindViewById<EditText>(Resource.Id.etDescription);
            edHours = FindViewById<EditText>(Resource.Id.etHours);
            tvWorkCat = FindViewById<TextView>(Resource.Id.tvWorkCat);
            var btnWorkCatDatePicker = FindViewById<ImageButton>(Resource.Id.btnWorkCatDatePicker);
            tvInitiative = FindViewById<TextView>(Resource.Id.tvInitiative);
            var btnInitiativeDatePicker = FindViewById<ImageButton>(Resource.Id.btnInitiativeDatePicker);
            // Created here, so OnDestroy depends on BindControlsToVM having run.
            _bindingInfoList = new List<Binding<string, string>>();

            // eventhandlers
            _btnPostWork.Click += (s, e) =>
              {
                  // Focus moves to the etGiveFocusHere view and the focus flag is cleared before
                  // the command runs, so the first validation error of this attempt can move focus
                  // to its field.
                  FindViewById<View>(Resource.Id.etGiveFocusHere).RequestFocus();
                  _setfocusonErroredInput = false;
                  PostJobViewModel.PostJobCommand.Execute(null);
              };
            _btnReset.Click += (s, e) =>
              {
                  PostJobViewModel.ResetCommand.Execute(null);
              };

            // bindings.
            _bindingInfoList.Add(this.SetBinding(() => PostJobViewModel.Title, () => edTitle.Text, BindingMode.TwoWay));
            _bindingInfoList.Add(this.SetBinding(() => PostJobViewModel.Description, () => edDesc.Text, BindingMode.TwoWay));
            _bindingInfoList.Add(this.SetBinding(() => PostJobViewModel.HoursText, () => edHours.Text, BindingMode.TwoWay));
            _bindingInfoList.Add(this.SetBinding(() => PostJobViewModel.WorkCategoryText, () => tvWorkCat.Text, BindingMode.OneWay));
            _bindingInfoList.Add(this.SetBinding(() => PostJobViewModel.InitiativeText, () => tvInitiative.Text, BindingMode.OneWay));

            // events
            autoComplete.ItemClick += (s, e) =>
            {
                // The suggestion at the clicked position goes to AddDomainTech; its chip appears
                // through the JobSkillList handler, not here.
                PostJobViewModel.AddDomainTech.Execute(_actAdapter[e.Position]);
                autoComplete.Text = string.Empty;
            };
            // Skill chips are driven only by this collection. Reset clears every chip, and
            // additions create chips. Removals are handled in FilterItem_OnClose, not here. The
            // handler is kept so OnDestroy can remove it from the shared view model's list.
            PostJobViewModel.JobSkillList.CollectionChanged += _jobSkillListChanged = (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    clearAllSkills();
                }
                else if (e.NewItems != null)
                    foreach (JobDomainTech t in e.NewItems)
                    {
                        this.AddSkillToView(t);
                    }
            };
            // Adds typed text that was not picked from the suggestions as a skill of type "O";
            // empty or whitespace-only text is ignored.
            _ibaddskill.Click += (s, e) =>
            {
                if (string.IsNullOrWhiteSpace(autoComplete.Text))
                    return;
                PostJobViewModel.AddDomainTech.Execute(new JobDomainTech { Name = autoComplete.Text, Type = "O" });
                autoComplete.Text = string.Empty;

            };
            autoComplete.Click += (s, e) => { autoComplete.RequestFocus(); };

            // The image buttons open the same dropdowns as tapping or focusing the text views; no
            // title is passed.
            btnWorkCatDatePicker.Click += this.setupDropdown(PostJobViewModel.WorkCategoryList, tvWorkCat, (a) => PostJobViewModel.WorkCategory = a, a => a.JobCategoryName, "");

            btnInitiativeDatePicker.Click += this.setupDropdown(PostJobViewModel.InitiativeList, tvInitiative, (a) => PostJobViewModel.Initiative = a, a => a.JobInitiativeName, "");

            // Gives the title field focus when the screen first opens.
            FindViewById<EditText>(Resource.Id.etTitle).RequestFocus();

        }
    }
}
