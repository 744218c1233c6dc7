/*
 * Shows a list of applicants. Each row has a checkbox labelled with the name, a star rating, the
 * skills, and the unit and location. Each applicant's IsSelected flag is kept in step with its
 * checkbox. Rows are recycled through a view holder stored in the row's Tag, and the checkbox Tag
 * carries the row position so the one shared change handler knows which applicant to update.
 */
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using ObmeVo.Accelerate.Contracts.Entities;
using System.Collections.Generic;
using System.Linq;
using ObmeVo.Accelerate.Droid.Helpers;
namespace ObmeVo.Accelerate.Droid.Adaptors
{
    public class ShortlistApplicantAdapter: BaseAdapter<ApplicantLite>
    {
        Activity _activity;
        /// <summary>
        /// The caller's list itself, so the IsSelected changes made here show up in the caller's
        /// objects.
        /// </summary>
        List<ApplicantLite> _applicants;
        public ShortlistApplicantAdapter(Activity activity, List<ApplicantLite> applicants)
        {
            _activity = activity;
            _applicants = applicants;
        }
        public override long GetItemId(int position)
        {
            // The position serves as the id.
            return position;
        }
        public override Java.Lang.Object GetItem(int position)
        {
            // Wraps the applicant in a new JavaObject on each call.
            return new JavaObject(_applicants[position]);
        }
        public override int Count
        {
            get { return _applicants.Count; }
        }
        public override ApplicantLite this[int position]
        {
            get
            {
                return _applicants[position];
            }
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled row gives back its holder through Tag; a row without one is treated as
            // new and inflated.
            ShortlistViewHolder holder = null;
            if (convertView != null)
                holder = convertView.Tag as ShortlistViewHolder;
            if (holder == null)
            {
                holder = new ShortlistViewHolder();

                convertView = _activity.LayoutInflater.Inflate(Resource.Layout.ShortlistApplicantItem, null);
                holder.CheckApplicant = convertView.FindViewById<CheckBox>(Resource.Id.check_applicant);

                // Subscribed once per inflated row. The handler finds its applicant through the
                // checkbox Tag rather than a captured position, so it stays correct after the row
                // is reused for another position.
                holder.CheckApplicant.CheckedChange += OnCheckChanged;

                holder.ApplicantRating = convertView.FindViewById<RatingBar>(Resource.Id.rating_applicant);
                ((LayerDrawable)holder.ApplicantRating.ProgressDrawable).GetDrawable(2).SetColorFilter(Color.Yellow, PorterDuff.Mode.SrcAtop);
                holder.ApplicantSkills = convertView.FindViewById<TextView>(Resource.Id.lbl_applicant_skill);
                holder.ApplicantLocation = convertView.FindViewById<TextView>(Resource.Id.lbl_applicant_location);
                convertView.Tag = holder;
            }
            var applicant = _applicants[position];
            holder.CheckApplicant.Text = applicant.EmpName;

            var strSkills = "Skills not defined";
            if (applicant.Skills != null && applicant.Skills.Count > 0)
            {
                // Keeps only the text after the last '|' of each skill name, so
                // "Tech|Mobile|Xamarin" becomes "Xamarin" and a name with no '|' is kept whole.
                // The names are then joined with ", ".
                var techArray = applicant.Skills.Select(x => x.Name).ToArray();
                var skillNames = new string[techArray.Length];
                int count = 0;

                foreach (var tech in techArray)
                {
                    var skillParts = tech.Split('|');
                    skillNames[count++] = skillParts[skillParts.Length - 1];
                }
                strSkills = string.Join(", ", skillNames);
            }

            holder.ApplicantSkills.Text = strSkills;
            holder.ApplicantLocation.Text = applicant.UnitCode + ", " + applicant.Location;
            // For a performer the checkbox is disabled and its text forced black.
            if (applicant.UserType == UserType.Performer)
            {
                holder.CheckApplicant.Enabled = false;
                holder.CheckApplicant.SetTextColor(Color.Black);
            }
            else
            {
                holder.CheckApplicant.Enabled = true;
            }
            holder.ApplicantRating.Rating = applicant.AccelerateRating;
            // Tag is set before Checked. If setting Checked fires CheckedChange, the handler then
            // updates this row's applicant rather than the one the recycled row showed before.
            holder.CheckApplicant.Tag = position;
            holder.CheckApplicant.Checked = applicant.IsSelected;
            return convertView;
        }
        private void OnCheckChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Tag holds the boxed row position set in GetView.
            int pos = (int)((CheckBox)sender).Tag;
            if (e.IsChecked)
            {
                _applicants[pos].IsSelected = true;
            }
            else
            {
                _applicants[pos].IsSelected = false;
            }
        }
    }
    /// <summary>
    /// Derives from Java.Lang.Object so it can be stored in a View's Tag.
    /// </summary>
    public class ShortlistViewHolder : Java.Lang.Object
    {
        public CheckBox CheckApplicant { get; set; }
        public RatingBar ApplicantRating { get; set; }
        public TextView ApplicantSkills { get; set; }
        public TextView ApplicantLocation { get; set; }
    }
}
