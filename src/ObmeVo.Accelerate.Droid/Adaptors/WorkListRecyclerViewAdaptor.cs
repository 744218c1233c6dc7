/*
 * Feeds a read-only observable collection of jobs to a RecyclerView, treating a null entry as a
 * loading placeholder and any other entry as a job card. The view-type check and the bind step
 * both use the same null test, so each position gets the holder its bind step casts to. Card taps
 * are relayed out through OnItemClick. Any change to the collection refreshes the whole list and
 * shows or hides the no-result text.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Android.Graphics;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using ObmeVo.Accelerate.Contracts.Entities;

namespace ObmeVo.Accelerate.Droid.Adaptors
{
    public class WorkListRecyclerViewAdaptor : Android.Support.V7.Widget.RecyclerView.Adapter
    {

        /// <summary>
        /// View-type codes returned by GetItemViewType and read by OnCreateViewHolder.
        /// </summary>
        struct RecyclerViewItemType
        {
            public const int LoadingItem = 0;
            public const int ActualItem = 1;
        }
        public delegate void OnItemClickDelegate(object sender, AccelerateSelectedItemEventArgs e);
        public event OnItemClickDelegate OnItemClick;

        private string _workListType { get; set; }
        private ReadOnlyObservableCollection<Job> _workListSearchResults { get; set; }
        private TextView NoResultView;
        public WorkListRecyclerViewAdaptor(string workListType, ReadOnlyObservableCollection<Job> workListSearchResults, TextView noResultView)
        {
            _workListType = workListType;
            _workListSearchResults = workListSearchResults;
            ((INotifyCollectionChanged)_workListSearchResults).CollectionChanged += OnCollectionChanged;

            NoResultView = noResultView;
        }

        public override int ItemCount
        {
            get { return _workListSearchResults.Count; }
        }

        public override void OnBindViewHolder(Android.Support.V7.Widget.RecyclerView.ViewHolder holder, int position)
        {
            var searchResult = _workListSearchResults[position];
            // Null items stand for rows that are still loading, and they get the spinner holder.
            if (searchResult == null)
            {
                ((WorklistRecyclerViewLoadingItemHolder)holder).StartProgressBar();
            }
            else
            {
                ((WorklistRecyclerViewItemHolder)holder).BindViewHolder(searchResult, _workListType);
            }
        }

        public override Android.Support.V7.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            Android.Support.V7.Widget.RecyclerView.ViewHolder viewHolder = null;
            if (viewType == RecyclerViewItemType.LoadingItem)
            {
                viewHolder = new WorklistRecyclerViewLoadingItemHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.worklist_list_loading_item, parent, false));
            }
            else
            {
                var itemHolder = new WorklistRecyclerViewItemHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.worklist_list_item, parent, false), _workListType);
                // One handler relays every card's tap, so subscribers receive the tapped view as
                // sender and the job id in the args.
                itemHolder.OnItemClick -= OnRecyclerItemClick;
                itemHolder.OnItemClick += OnRecyclerItemClick;
                viewHolder = itemHolder;
            }
            return viewHolder;
        }

        private void OnRecyclerItemClick(object sender, Adaptors.AccelerateSelectedItemEventArgs e)
        {
            // Nothing is raised when no one subscribes.
            if (OnItemClick != null)
            {
                OnItemClick(sender, e);
            }
        }

        public override int GetItemViewType(int position)
        {
            if (_workListSearchResults[position] == null)
            {
                return RecyclerViewItemType.LoadingItem;
            }
            return RecyclerViewItemType.ActualItem;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any kind of change, whether add, remove or reset, refreshes every row rather than
            // only the affected range.
            NotifyDataSetChanged();
            if (_workListSearchResults.Count > 0)
            {
                // With results present, the empty message is hidden and collapsed to zero height
                // so it takes no space.
                NoResultView.Visibility = ViewStates.Invisible;
                NoResultView.SetHeight(0);
                NoResultView.SetMinHeight(0);
            }
            else
            {
                NoResultView.Visibility = ViewStates.Visible;
                // With no results the message is shown with a minimum height of 100 pixels.
                NoResultView.SetMinHeight(100);
            }
        }
    }
}
