/*
 * Shows a collection of items as a popup list centred in the window and reports the item the user
 * taps. The popup, its list view and the adapter are built once, on the first ShowDropdown, from
 * the Title and collection at that moment; later calls only resize the popup and show it again.
 * Each row stores its item as a tag keyed by the itemtext id. A tap looks up that tag on the
 * tapped view, passes the item to the selection callback and closes the popup.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using ObmeVo.Accelerate.Droid.Helpers;
using ObmeVo.Accelerate.Droid.Extensions;
namespace ObmeVo.Accelerate.Droid.Controls
{
    class PopupDropDown<T>
    {
        private readonly ReadOnlyObservableCollection<T> _dropdownItems;
        private PopupWindow _popupWindow;
        private readonly Action<T> _onItemSelect;
        private ListView _listView;
        private readonly Func<T, string> _displayTextFormatter;

        public PopupDropDown(ReadOnlyObservableCollection<T> dropdownItems, Action<T> onItemSelect, Func<T, string> displayTextFormatter)
        {
            _dropdownItems = dropdownItems;
            _onItemSelect = onItemSelect;
            _displayTextFormatter = displayTextFormatter;
        }

        /// <summary>
        /// Read only when the popup is first built, so setting it after the first ShowDropdown
        /// changes nothing.
        /// </summary>
        public string Title { get; set; }

        public void ShowDropdown(View parentView)
        {
            Init(parentView.Context);
            // Based on 90% of the parent's measured width, so a 1000-pixel parent gives 900,
            // wrapped in an Unspecified measure spec.
            var width = View.MeasureSpec.MakeMeasureSpec((int) (parentView.MeasuredWidth*.9), MeasureSpecMode.Unspecified);
            _listView.Measure(width, parentView.MeasuredHeight);
            var dropDownHeight = _listView.MeasuredHeight*(_dropdownItems?.Count) ?? 1;

            _popupWindow.Width = width;
            // The popup is capped at half the parent's height; below that it gets the content
            // height plus 30%. Example: with a parent 1600 tall, content of 500 gives 500 + 150 =
            // 650, while content of 900 gives 800.
            _popupWindow.Height = dropDownHeight > parentView.MeasuredHeight/2
                ? parentView.MeasuredHeight/2
                : (dropDownHeight + ((int) (dropDownHeight*.3)));

            // Centred in the window the parent view belongs to, not over the parent itself.
            _popupWindow.ShowAtLocation(parentView, GravityFlags.Center, 0, 0);
        }

        private void Init(Context context)
        {
            // Built only once, so later calls keep the first context, adapter and title.
            if (_popupWindow == null)
            {
                _popupWindow = new PopupWindow(context);

                var layout = LayoutInflater.From(context).Inflate(Resource.Layout.DropDownView, null);
                _listView = layout.FindViewById<ListView>(Resource.Id.poplist);
                _listView.Adapter = GetAdapter(context);
                var popupTitle = layout.FindViewById<TextView>(Resource.Id.popTitle);
                if (!string.IsNullOrWhiteSpace(Title))
                {
                    popupTitle.SetText(Title, TextView.BufferType.Normal);
                }
                else
                {
                    popupTitle.Visibility = ViewStates.Gone;
                }

                _listView.ItemClick += (s, e) =>
                {
                    OnItemClick(e.View, e.Position, e.Id);
                    // Dismissed after OnItemClick, so the selection is reported before the popup
                    // closes.
                    _popupWindow.Dismiss();
                };
                // A focusable popup takes key input, such as Back, away from the window beneath
                // it.
                _popupWindow.Focusable = true;
                _popupWindow.ContentView = layout;
            }
        }

        private ListAdapter<T> GetAdapter(Context context)
        {
            return new ListAdapter<T>(context, Resource.Layout.DropDownItemView, _dropdownItems, _displayTextFormatter,
                _onItemSelect);
        }

        public void OnItemClick(View view, int position, long id)
        {
            // A 20 ms fade-in gives brief feedback on the tapped row.
            var animation = AnimationUtils.LoadAnimation(view.Context, Android.Resource.Animation.FadeIn);
            animation.Duration = 20;
            view.StartAnimation(animation);
            if (_onItemSelect != null)
            {
                // A row without this tag, or with a tag of another type, is ignored and the
                // callback is not called.
                var javaObject = view.GetTag(Resource.Id.itemtext) as JavaObject;
                if (javaObject != null)
                {
                    _onItemSelect((T)javaObject.Instance);
                }
            }
        }

        /// <summary>
        /// Array adapter over the same collection; it shows each item through displayTextFormatter
        /// rather than ToString.
        /// </summary>
        private class ListAdapter<T1> : ArrayAdapter<T1>
        {
            private readonly Func<T1, string> displayTextFormatter;
            private Action<T1> onItemSelect;
            private readonly int textViewResourceId;

            public ListAdapter(Context context, int textViewResourceId, IList<T1> objects,
                Func<T1, string> displayTextFormatter, Action<T1> onItemSelect) : base(context, textViewResourceId, objects)
            {
                this.displayTextFormatter = displayTextFormatter;
                this.textViewResourceId = textViewResourceId;
                this.onItemSelect = onItemSelect;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var item = GetItem(position);
                if (convertView == null)
                {
                    convertView = LayoutInflater.From(Context).Inflate(textViewResourceId, null);
                }

                var textView = convertView.FindViewById<TextView>(Resource.Id.itemtext);

                var convertViewLinearLayout = convertView.FindViewById<LinearLayout>(Resource.Id.itemlayout);
                // Stores the item on the row layout under the itemtext id; OnItemClick reads it
                // back from the tapped row.
                convertViewLinearLayout.SetTag(Resource.Id.itemtext, item.ToJavaObject());

                var text = displayTextFormatter(item);
                textView.SetText(text, TextView.BufferType.Normal);
                return convertView;
            }
        }
    }
}
