/*
 * Supplies suggestion rows for an Android auto-complete text view from an observable source
 * collection, and bolds the typed text inside each row. The adapter holds the source and the
 * current matches. Its filter reads the source on a worker thread and keeps the items whose
 * display text contains the input, ignoring case. It then replaces the adapter's match list and
 * typed text on the UI thread. Rows are drawn only from the match list, so a source change just
 * asks the view to refresh until the next filtering pass rebuilds the matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using ObmeVo.Accelerate.Droid.Extensions;
using ObmeVo.Accelerate.Droid.Helpers;
using Java.Lang;
namespace ObmeVo.Accelerate.Droid.Adaptors
{
    class AutoCompleteAdapter<T> : BaseAdapter<T>, IFilterable where T : class
    {
        #region Private Fields

        /// <summary>
        /// Full source list: the filter searches it, and the constructor subscribes to its change
        /// events.
        /// </summary>
        protected internal readonly ReadOnlyObservableCollection<T> data;
        /// <summary>
        /// Current suggestions. CustomFilter.PublishResults replaces this list as a whole, and
        /// Count, the indexer, GetItem and GetView all read from it.
        /// </summary>
        protected internal List<T> matchedList;
        /// <summary>
        /// Text the matches were filtered with; GetView bolds its first occurrence in each row. It
        /// starts empty, so IndexOf finds it at index 0 and the bold span covers nothing.
        /// </summary>
        protected internal string enteredText = "";
        private readonly LayoutInflater _inflater;
        /// <summary>
        /// Created on the first read of Filter and reused for every later query.
        /// </summary>
        private CustomFilter<T> _filter;
        private readonly int _textViewResourceId;
        private readonly int _listitemresId;
        private readonly Func<T, string> _displayTextFormatter;

        #endregion

        #region Public Fields

        public override int Count
        {
            // Zero when no matches have been published yet.
            get { return matchedList?.Count ?? 0; }
        }

        /// <summary>
        /// Hides the base member with new. The null-coalescing assignment keeps one CustomFilter
        /// per adapter.
        /// </summary>
        public new Filter Filter
        {
            get
            {
                _filter = _filter ?? new CustomFilter<T>(this, _displayTextFormatter);
                return _filter;
            }
        }

        /// <summary>
        /// Upper bound on the number of suggestions the filter keeps; the constructor sets it to
        /// 10.
        /// </summary>
        public int MaxItemsToShow { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Wraps the matched item with ToJavaObject so it can cross into Java. Positions at or past
        /// Count give null instead of throwing.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            if (position >= Count) return null;

            return matchedList?[position]?.ToJavaObject();
        }

        public override T this[int position] => position < Count ? matchedList[position] : null;

        public override long GetItemId(int position)
        {
            return 0;
        }

        /// <summary>
        /// Reuses convertView when one is given, otherwise inflates the row layout, then finds the
        /// first case-insensitive occurrence of enteredText in the row's display text. Example:
        /// text "Android Developer" with enteredText "dev" gives matchIndex 8, so characters 8 up
        /// to 11 ("Dev") are made bold.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            int iterateCount = 0;
            int matchIndex = -1;
            if (convertView == null)
            {
                convertView = _inflater.Inflate(_listitemresId, null);
            }

            var textView = (TextView) convertView.FindViewById(_textViewResourceId);
            while (iterateCount < 2 && matchIndex < 0)
            {
                var item = matchedList[position];
                var text = _displayTextFormatter(item);

                matchIndex = text.IndexOf(enteredText, StringComparison.OrdinalIgnoreCase);
                if (matchIndex >= 0)
                {
                    textView.SetText(text, TextView.BufferType.Normal);
                    var spannable = new SpannableStringBuilder(text);
                    int start = matchIndex, end = enteredText.Length + matchIndex;
                    // ExclusiveExclusive keeps the bold from spreading to text inserted at either
                    // end of the span.
                    spannable.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);
                    textView.SetText(spannable, TextView.BufferType.Spannable);
                }

                iterateCount++;
            }
            return convertView;
        }

        #endregion

        #region Ctors

        /// <summary>
        /// resource is the row layout to inflate and textViewResourceId the TextView inside it.
        /// displayTextFormatter turns an item into the text that is both matched and shown.
        /// </summary>
        public AutoCompleteAdapter(Context context, int resource, int textViewResourceId,
            ReadOnlyObservableCollection<T> objects, Func<T, string> displayTextFormatter)
        {
            this.data = objects;
            MaxItemsToShow = 10;

            ((System.Collections.Specialized.INotifyCollectionChanged)objects).CollectionChanged += AutoCompleteAdapter_CollectionChanged;

            _inflater = LayoutInflater.From(context);
            matchedList = new List<T>();
            _textViewResourceId = textViewResourceId;
            _listitemresId = resource;
            _displayTextFormatter = displayTextFormatter;

        }
        #endregion

        private void AutoCompleteAdapter_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only asks the view to redraw; matchedList stays the same until the filter runs
            // again.
            NotifyDataSetChanged();
        }
    }

    /// <summary>
    /// Searches the adapter's source and writes the results straight into the adapter's protected
    /// internal fields.
    /// </summary>
    class CustomFilter<T> : Filter where T : class 
    {
        private readonly Func<T, string> displayTextFormatter;
        private readonly AutoCompleteAdapter<T> autoCompleteAdapter;

        public CustomFilter(AutoCompleteAdapter<T> autoCompleteAdapter, Func<T, string> displayTextFormatter)
        {
            this.autoCompleteAdapter = autoCompleteAdapter;
            this.displayTextFormatter = displayTextFormatter;
        }

        /// <summary>
        /// Android runs this on a worker thread, so it only reads the source; PublishResults hands
        /// the matches and the typed text to the adapter. A null or empty constraint returns
        /// results with no values and leaves the previous matches untouched.
        /// </summary>
        protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
        {
            FilterResults filterResults = new FilterResults();
            if (constraint == null || constraint.Length() == 0)
            {
                return filterResults;
            }

            var userInput = constraint.ToString();

            #region Display Options
            // Keeps the source order and stops at MaxItemsToShow. For example, with 25 matches
            // only the first 10 are kept.
            var results = autoCompleteAdapter.data.Where((a) => displayTextFormatter(a).IndexOf(userInput, StringComparison.OrdinalIgnoreCase) > -1)
                                  .Take(autoCompleteAdapter.MaxItemsToShow)
                                  .Select(a => a.ToJavaObject()).ToArray();
            #endregion

            // Count and Values are set together. PublishResults checks Values for null to tell a
            // real result from the empty-constraint case.
            filterResults.Count = results.Length;
            filterResults.Values = Java.Lang.Object.FromArray(results);
            constraint.Dispose();

            return filterResults;
        }

        /// <summary>
        /// Runs on the UI thread, where the adapter takes the matches and the typed text, so rows
        /// are never bound while they change. Empty results invalidate the list, and any matches
        /// trigger a refresh.
        /// </summary>
        protected override void PublishResults(ICharSequence constraint, FilterResults results)
        {
            if (results.Values != null)
            {
                // Set before the notifications below, so the redraw already sees the new text and
                // list.
                autoCompleteAdapter.enteredText = constraint.ToString();
                // Unwraps each JavaObject back to T; the cast relies on PerformFiltering having
                // wrapped items of this adapter's type.
                autoCompleteAdapter.matchedList = results.Values.ToArray<JavaObject>().Select(a => (T)a.Instance).ToList();
            }
            // The using block disposes the Java array of values once the adapter has been
            // notified.
            using (var values = results.Values)
                if (values == null || values.ToArray<Java.Lang.Object>().Length < 1)
                {
                    autoCompleteAdapter.NotifyDataSetInvalidated();
                    return;
                }
                else
                {
                    autoCompleteAdapter.NotifyDataSetChanged();
                }

            constraint.Dispose();
            results.Dispose();
        }
    }
}
