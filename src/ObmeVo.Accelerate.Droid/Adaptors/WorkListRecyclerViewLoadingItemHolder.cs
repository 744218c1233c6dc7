/*
 * View holder for a work list's loading row: it finds the row's progress bar once, and each bind
 * sets the bar spinning and visible.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace ObmeVo.Accelerate.Droid.Adaptors
{
    public class WorklistRecyclerViewLoadingItemHolder : RecyclerView.ViewHolder
    {
        ProgressBar _progressBarRecyclerView;
        public WorklistRecyclerViewLoadingItemHolder(View itemView) : base(itemView)
        {
            _progressBarRecyclerView = itemView.FindViewById<ProgressBar>(Resource.Id.progressbar_RecyclerViewLoadingItem);
        }

        public ProgressBar ProgressBarRecyclerView { get { return _progressBarRecyclerView; } }

        /// <summary>
        /// Called from WorkListRecyclerViewAdaptor.OnBindViewHolder whenever a null job occupies
        /// the position.
        /// </summary>
        public void StartProgressBar()
        {
            _progressBarRecyclerView.Indeterminate = true;
            _progressBarRecyclerView.Visibility = ViewStates.Visible;
        }


    }
}
