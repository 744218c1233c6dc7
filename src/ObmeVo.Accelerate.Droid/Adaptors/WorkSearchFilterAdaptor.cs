/*
 * ListView adapter that shows a checkbox for each search filter, with the filter's display name
 * and count. Each row's checkbox carries its position in Tag. Checking or unchecking writes
 * IsSelected back into the same filter list the caller passed in, and callers learn about real
 * selection changes through OnFilterChangedEvent.
 */
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Droid.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace ObmeVo.Accelerate.Droid.Adaptors
{
    public class WorkSearchFilterAdaptor : BaseAdapter<FilterAttribute>
    {
        private Activity _activity;
        
        private List<FilterAttribute> _filters;

        public WorkSearchFilterAdaptor(Activity activity, List<FilterAttribute> filters)
        {
            _activity = activity;
            _filters = filters;
        }

        public override FilterAttribute this[int position] { get { return _filters[position]; } }

        public override int Count { get { return _filters.Count(); } }
        
        public override long GetItemId(int position)
        {
            return position;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // The filter is wrapped in JavaObject so it can be returned as a Java object.
            return new JavaObject(_filters[position]);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            WorkSearchFilterViewHolder holder = null;
            View view = convertView;
            if (view != null)
                holder = view.Tag as WorkSearchFilterViewHolder;

            if (holder == null)
            {
                holder = new WorkSearchFilterViewHolder();
                view = _activity.LayoutInflater.Inflate(Resource.Layout.worklist_filter_item, null);
                holder.CheckSearchFilter = view.FindViewById<CheckBox>(Resource.Id.chkSearchFilter);
                // The handler is attached only when a holder is created; recycled rows keep it.
                holder.CheckSearchFilter.CheckedChange -= OnCheckSelectionChanged;
                holder.CheckSearchFilter.CheckedChange += OnCheckSelectionChanged;
                holder.WorkSearchFilterName = view.FindViewById<TextView>(Resource.Id.tvSearchFilter);                
                view.Tag = holder;
            }
                        

            //fill in your items
            FilterAttribute searchFilter = _filters[position];

            // Example: a filter with text "Domain|Java" and count 5 shows "Java (5)".
            holder.WorkSearchFilterName.Text = RemoveSkillsAttributeText(searchFilter.Text) + " (" + searchFilter.Count.ToString() + ")";
            // The Tag must be set before Checked, because setting Checked can fire the handler,
            // which reads the position from the Tag.
            holder.CheckSearchFilter.Tag = position;
            holder.CheckSearchFilter.Checked = searchFilter.IsSelected;

            return view;
        }

        /// <summary>
        /// Also runs when GetView sets Checked programmatically; only a change of the stored
        /// selection, which binding never makes, raises OnFilterChangedEvent.
        /// </summary>
        private void OnCheckSelectionChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            CheckBox chkButton = (CheckBox)sender;
            var position = (int)chkButton.Tag;
            // Computed before IsSelected is overwritten, so it compares against the stored value.
            var selectionChanged = _filters[position].IsSelected != e.IsChecked;
            if (e.IsChecked)
            {
                _filters[position].IsSelected = true;
                // Checked boxes get an orange highlight, and unchecked boxes a white one.
                chkButton.SetHighlightColor(Android.Graphics.Color.Orange);
            }
            else
            {
                _filters[position].IsSelected = false;
                chkButton.SetHighlightColor(Android.Graphics.Color.White);
            }
            if (selectionChanged)
                OnFilterChangedEvent?.Invoke();
        }

        private string RemoveSkillsAttributeText(string SkillsAttribute)
        {
            string SkillsAttributeName = string.Empty;
            if(!string.IsNullOrEmpty(SkillsAttribute))
            {
                if(SkillsAttribute.Contains("|"))
                {
                    // Everything up to and including the first '|' is dropped, so "A|B|C" becomes
                    // "B|C". Text without '|' is kept as is, and null or empty input gives an
                    // empty string.
                    string first = SkillsAttribute.Split('|').First();
                    SkillsAttributeName = SkillsAttribute.Remove(0, first.Length+1);
                }
                else
                {
                    SkillsAttributeName = SkillsAttribute;
                }
            }
            return SkillsAttributeName;
        }

        

        /// <summary>
        /// Derives from Java.Lang.Object so it can sit in a View's Tag.
        /// </summary>
        public class WorkSearchFilterViewHolder : Java.Lang.Object
        {
            public CheckBox CheckSearchFilter { get; set; }
            public TextView WorkSearchFilterName { get; set; }
        }

        /// <summary>
        /// Raised with no arguments; subscribers read the filter list to get the new selection.
        /// </summary>
        public delegate void OnFilterChanged();
        public event OnFilterChanged OnFilterChangedEvent;
    }
}
