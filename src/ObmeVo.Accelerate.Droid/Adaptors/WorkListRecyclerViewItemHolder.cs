/*
 * Holds the widgets of one work-list card, fills them from a Job, and turns a tap on the card into
 * an event carrying the job id and list type. The job id travels from BindViewHolder to the tap
 * handler through the title view's Tag, so a tap reports whichever job was bound last. On a tap,
 * the list type given at construction decides whether a card created by the user with no seekers
 * shows a notice instead of raising OnItemClick.
 */
using System;
using System.Linq;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using ObmeVo.Accelerate.Contracts.Entities;
using JimBobBennett.MvvmLight.AppCompat;

namespace ObmeVo.Accelerate.Droid.Adaptors
{
    public class WorklistRecyclerViewItemHolder : RecyclerView.ViewHolder
    {
        public delegate void OnItemClickDelegate(object sender, Adaptors.AccelerateSelectedItemEventArgs e);
        /// <summary>
        /// Raised only from OnCardClick; WorkListRecyclerViewAdaptor subscribes to it and relays
        /// it.
        /// </summary>
        public event OnItemClickDelegate OnItemClick;
        TextView _textViewWorkName;
        Android.Views.View _itemView;
        /// <summary>
        /// Fixed for the holder's lifetime and used only by OnCardClick; BindViewHolder takes its
        /// own list-type argument.
        /// </summary>
        String _workListType;

        TextView _textViewSkills;
        TextView _textViewWorkHours;
        TextView _textJobInitiative;
        TextView _textSeekerCount;
        ImageView _imgStatus;
        ImageView _imgCount;
        View _divider;
        public TextView TextViewWorkName
        {
            get { return _textViewWorkName; }
        }

        public TextView TextViewWorkSkills
        {
            get { return _textViewSkills; }
        }

        public TextView TextViewWorkHours
        {
            get { return _textViewWorkHours; }
        }

        public TextView TextJobInitiative
        {
            get { return _textJobInitiative; }
        }

        public TextView TextSeekerCount
        {
            get { return _textSeekerCount; }
        }
        public ImageView ImgStatus
        {
            get { return _imgStatus; }
        }

        public ImageView ImgCount
        {
            get { return _imgCount; }
        }

        public View Divider
        {
            get { return _divider; }
        }

        public WorklistRecyclerViewItemHolder(Android.Views.View itemView, string workListType) : base(itemView)
        {
            _itemView = itemView;
            _workListType = workListType;
            _textViewWorkName = itemView.FindViewById<TextView>(Resource.Id.tvWorkName);


            _textViewSkills = itemView.FindViewById<TextView>(Resource.Id.tvSkills);
            _textViewWorkHours = itemView.FindViewById<TextView>(Resource.Id.tvOldManDays);
            _textSeekerCount = itemView.FindViewById<TextView>(Resource.Id.tvSeekerCount);
            _imgStatus = itemView.FindViewById<ImageView>(Resource.Id.imgStatusIcon);
            _imgCount = itemView.FindViewById<ImageView>(Resource.Id.imgSeekerCountIcon);
            _divider = itemView.FindViewById<View>(Resource.Id.seekerCount_devider);
            // Removing before adding keeps the card view at a single Click subscription.
            itemView.Click -= OnCardClick;
            itemView.Click += OnCardClick;
        }

        /// <summary>
        /// Skills, status icon and seeker count are cleared when the job has none, so a recycled
        /// card never keeps the previous job's values.
        /// </summary>
        public void BindViewHolder(Job job, string workListType)
        {
            // A null job leaves every widget as it was.
            if (job != null)
            {
                _textViewWorkName.Tag = job.JobId;
                _textViewWorkName.Text = job.JobTitle;
                // A null PlannedHours shows nothing; a value of 8 shows "8 Hrs".
                _textViewWorkHours.Text = job.PlannedHours == null ? "" : job.PlannedHours.ToString() + " Hrs";

                if (job.JobDomainTechMapping != null && job.JobDomainTechMapping.Count > 0)
                {
                    var jobDomainTechMappings = job.JobDomainTechMapping.Select(x => x.Name).ToArray();
                    String[] skills = new string[jobDomainTechMappings.Length];
                    int i = 0;
                    foreach (String skill in jobDomainTechMappings)
                    {
                        // Only the text after the last '|' is shown, so "Domain|Tech|C#" becomes
                        // "C#", while a name with no '|' stays whole. The results are joined with
                        // ", ".
                        String[] skillParts = skill.Split('|');
                        skills[i++] = skillParts[skillParts.Length - 1];
                    }
                    TextViewWorkSkills.Text = String.Join(", ", skills);
                }
                else
                {
                    TextViewWorkSkills.Text = string.Empty;
                }

                if (!String.IsNullOrEmpty(job.JobStatus))
                {
                    // The status is lower-cased before comparing, so "InProgress" and "INPROGRESS"
                    // both match; any other non-empty status gets the approved icon.
                    if (job.JobStatus != null && job.JobStatus.ToLower() == "inprogress")
                    {
                        _imgStatus.SetImageResource(Resource.Drawable.Icon_InProgress);
                    }
                    else
                    {
                        _imgStatus.SetImageResource(Resource.Drawable.Icon_Approved);
                    }
                }
                else
                {
                    // An empty or null status clears the icon.
                    _imgStatus.SetImageDrawable(null);
                }

                // List types are compared lower-cased here, while OnCardClick compares them with
                // exact case.
                if (job.AppliedCount != null && workListType.ToLower() != "allworksapplied")
                {
                    // The count is shown as its plain ToString text, which OnCardClick later
                    // parses back to a number.
                    _textSeekerCount.Text = job.AppliedCount.ToString();
                }
                else
                {
                    _textSeekerCount.Text = string.Empty;
                }

                // For the applied list, the seeker count, its icon and the divider are hidden.
                if (workListType.ToLower() == "allworksapplied")
                {
                    _imgCount.Visibility = ViewStates.Invisible;
                    _textSeekerCount.Text = string.Empty;
                    _divider.Visibility = ViewStates.Invisible;
                }
            }
        }

        /// <summary>
        /// Does nothing, not even the notice, when no one listens to OnItemClick.
        /// </summary>
        public void OnCardClick(object sender, EventArgs e)
        {
            if (OnItemClick != null)
            {
                // Cards created by the user with no seekers, or no seeker count, show a notice
                // instead of navigating. Convert.ToInt32 on the text throws if it is not numeric.
                if (_workListType.Equals("AllWorksCreatedByMe") && (_textSeekerCount.Text == string.Empty || Convert.ToInt32(_textSeekerCount.Text) <= 0))
                {
                    // The notice is a long green snackbar with black text, created from this
                    // card's view.
                    var snackbar = Snackbar.Make(_itemView, _itemView.Context.GetString(Resource.String.NoSeekerAppliedOnJob), Snackbar.LengthLong);
                    snackbar.View.SetBackgroundColor(Android.Graphics.Color.LightGreen);
                    snackbar.View.FindViewById<TextView>(Resource.Id.snackbar_text).SetTextColor(Android.Graphics.Color.Black);
                    snackbar.Show();
                    // Returning here means no OnItemClick is raised for this tap.
                    return;
                }
                AccelerateSelectedItemEventArgs cardClickArgs = new AccelerateSelectedItemEventArgs();
                // The id comes from the title's Tag, which BindViewHolder sets.
                cardClickArgs.JobId = _textViewWorkName.Tag.ToString();
                cardClickArgs.WorkListType = _workListType;
                OnItemClick(sender, cardClickArgs);
            }
        }


    }
}
