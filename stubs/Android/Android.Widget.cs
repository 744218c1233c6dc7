// Stand-in for Mono.Android's Android.Widget: text views, buttons, check boxes, images, progress and rating
// bars, layouts, ListView and its adapters, AutoCompleteTextView with its Filter, PopupWindow and Toast.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        private string text = "";
        private int? maxHeight;
        private int minHeight;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => text;
            set => SetText(value, BufferType.Normal);
        }

        public string Hint { get; set; }
        public string Error { get; set; }
        public InputTypes InputType { get; set; }
        public GravityFlags Gravity { get; set; }
        public float TextSize { get; set; }

        public void SetText(Java.Lang.ICharSequence text, BufferType type) => SetText(text?.ToString(), type);

        public void SetText(string value, BufferType type)
        {
            text = value ?? "";
            TextChanged?.Invoke(this, new TextChangedEventArgs());
            OnTextSet();
        }

        internal virtual void OnTextSet() { }

        /// <summary>
        /// Empty body: unlike Android, the colour is neither kept nor applied. SetTypeface and
        /// SetHighlightColor below are empty in the same way.
        /// </summary>
        public void SetTextColor(Color color) { }
        /// <summary>
        /// The unit is ignored and the size is stored as given, whereas Android converts the size
        /// by its unit (such as sp or dp) before applying it.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public void SetTypeface(Typeface tf, TypefaceStyle style) { }
        // SetHeight fixes the height (minimum and maximum); a later SetMinHeight can raise it again.
        public void SetHeight(int pixels) => maxHeight = minHeight = pixels;
        public void SetMinHeight(int value) => minHeight = value;
        internal bool NoHeight => maxHeight == 0 && minHeight <= 0;
        public void SetHighlightColor(Color color) { }

        internal override void Inflated(XmlAttrs attrs)
        {
            text = AppRes.Text(attrs.Android("text")) ?? "";
            Hint = AppRes.Text(attrs.Android("hint"));
        }

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }
    }

    public class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
    }

    public class CompoundButton : Button
    {
        private bool isChecked;

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public override bool PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
            return true;
        }

        internal override void Inflated(XmlAttrs attrs)
        {
            base.Inflated(attrs);
            isChecked = attrs.Android("checked") == "true";
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        internal string Image;

        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Drawable Drawable { get; private set; }

        public void SetImageResource(int resId) => SetImageDrawable(Context.Resources.GetDrawable(resId));

        public void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
            Image = drawable?.Name;
        }

        internal override void Inflated(XmlAttrs attrs)
        {
            var src = attrs.Android("src");
            if (src != null) SetImageDrawable(new Drawable { Name = src.Substring(src.IndexOf('/') + 1) });
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Indeterminate { get; set; } = true;
        public Drawable ProgressDrawable { get; } = new LayerDrawable(new Drawable(), new Drawable(), new Drawable());
    }

    public class RatingBar : ProgressBar
    {
        public RatingBar(Context context, IAttributeSet attrs) : base(context, attrs) { Indeterminate = false; }
        public float Rating { get; set; }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Empty body: unlike Android's ScrollView, which scrolls its content to the given
        /// position, the view does not move here.
        /// </summary>
        public void SmoothScrollTo(int x, int y) { }
    }

    public interface IAdapter : Java.Lang.IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface IFilterable : Java.Lang.IJavaObject
    {
        Filter Filter { get; }
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        internal event Action Changed;
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public void NotifyDataSetChanged() => Changed?.Invoke();
        public void NotifyDataSetInvalidated() => Changed?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => null;
    }

    /// <summary>
    /// Unlike Android's ArrayAdapter, which implements Filterable, this one does not implement
    /// IFilterable. An AutoCompleteTextView given it therefore finds no Filter, and its text
    /// changes do not open the dropdown.
    /// </summary>
    public class ArrayAdapter : BaseAdapter
    {
        internal readonly System.Collections.IList Items;
        private readonly int resource;

        public ArrayAdapter(Context context, int textViewResourceId, System.Collections.IList objects)
        {
            Context = context;
            resource = textViewResourceId;
            Items = objects;
        }

        public Context Context { get; }
        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => Items[position] as Java.Lang.Object;
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView as TextView ?? (TextView)LayoutInflater.From(Context).Inflate(resource, parent, false);
            view.Text = Items[position]?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
            : base(context, textViewResourceId, objects as System.Collections.IList ?? objects.ToList()) { }

        public new T GetItem(int position) => (T)Items[position];
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        internal bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(view, position, id));
            return true;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(View view, int position, long id)
            {
                View = view; Position = position; Id = id;
            }

            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    // Every row of the adapter is a child; a row is asked for again (with its old view to reuse) whenever
    // the adapter says its data changed, on the next message of the UI thread. A new adapter starts afresh.
    public class ListView : AdapterView
    {
        private IListAdapter adapter;

        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IListAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old) old.Changed -= RequestFill;
                if (value != adapter) RemoveAllViews();
                adapter = value;
                if (value is BaseAdapter added) added.Changed += RequestFill;
                RequestFill();
            }
        }

        internal override void Fill()
        {
            var count = adapter?.Count ?? 0;
            for (var i = 0; i < count; i++)
            {
                var old = i < Children.Count ? Children[i] : null;
                var row = adapter.GetView(i, old, this);
                if (row == old) continue;
                if (old != null) RemoveView(old);
                AddView(row, i);
            }
            while (Children.Count > count) RemoveView(Children[Children.Count - 1]);
        }
    }

    // The dropdown: each text change runs the adapter's Filter (PerformFiltering off the UI thread,
    // PublishResults on it); with rows and focus the dropdown shows the adapter's rows.
    public class AutoCompleteTextView : EditText
    {
        private IListAdapter adapter;
        private bool blockCompletion;
        internal readonly ListView DropDown;

        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { DropDown = new ListView(context); }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
        public int Threshold { get; set; } = 2;
        internal bool DropDownShowing => DropDown.Adapter != null;

        public IListAdapter Adapter
        {
            get => adapter;
            set
            {
                DismissDropDown();
                adapter = value;
            }
        }

        internal override void OnTextSet()
        {
            if (blockCompletion) return;
            var filter = (adapter as IFilterable)?.Filter;
            if (Text.Length >= Threshold)
                filter?.Run(Text, count =>
                {
                    if (count > 0 && IsFocused) DropDown.Adapter = adapter;
                    else DismissDropDown();
                });
            else
            {
                DismissDropDown();
                filter?.Run(null, null);
            }
        }

        internal void DismissDropDown() => DropDown.Adapter = null;

        internal void PerformCompletion(int position)
        {
            blockCompletion = true;
            Text = adapter.GetItem(position)?.ToString() ?? "";
            blockCompletion = false;
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(DropDown.GetChildAt(position), position, adapter.GetItemId(position)));
            DismissDropDown();
        }
    }

    public abstract class Filter : Java.Lang.Object
    {
        private static readonly object serial = new object();

        protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);
        protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);

        internal void Run(string constraint, Action<int> done)
        {
            var cs = constraint == null ? null : new Java.Lang.String(constraint);
            Work.Background(() =>
            {
                FilterResults results;
                lock (serial) results = PerformFiltering(cs);
                var count = results?.Count ?? 0;
                Looper.Main.Post(() =>
                {
                    PublishResults(cs, results);
                    done?.Invoke(count);
                });
            });
        }

        public class FilterResults : Java.Lang.Object
        {
            public int Count { get; set; }
            public Java.Lang.Object Values { get; set; }
        }
    }

    public class PopupWindow : Java.Lang.Object, IOverlay
    {
        private readonly Context context;
        private Activity owner;
        public PopupWindow(Context context) { this.context = context; }

        public int Width { get; set; }
        public int Height { get; set; }
        public bool Focusable { get; set; }
        public View ContentView { get; set; }
        Activity IOverlay.Owner => owner;
        string IOverlay.Kind => "popup";
        View IOverlay.Root => ContentView;

        /// <summary>
        /// Gravity, x and y are ignored here, while Android places the window by them within the
        /// parent's window.
        /// </summary>
        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y)
        {
            owner = (parent?.Context ?? context) as Activity;
            Overlays.Show(this);
        }

        public void Dismiss() => Overlays.Hide(this);
    }

    /// <summary>
    /// Only Short is defined, whereas Android's Toast also has a Long length.
    /// </summary>
    public enum ToastLength { Short = 0 }

    public class Toast : Java.Lang.Object, IOverlay
    {
        private readonly TextView view;
        private readonly Activity owner;

        private Toast(Context context, string text)
        {
            owner = context as Activity;
            view = new TextView(context) { Text = text };
        }

        Activity IOverlay.Owner => owner;
        string IOverlay.Kind => "toast";
        View IOverlay.Root => view;

        /// <summary>
        /// The duration argument is ignored here, while Android shows the toast for a short or long
        /// time according to it.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text);
        public void Show() => Overlays.Show(this);
    }
}
