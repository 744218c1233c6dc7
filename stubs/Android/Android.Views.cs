// Stand-in for Mono.Android's Android.Views (View, ViewGroup, LayoutInflater, menus), Android.Views.Animations
// and Android.Views.InputMethods. Views hold their state and raise their events; nothing is measured or drawn.
// LayoutInflater builds views from the app's embedded Resources/layout files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags
    {
        Left = 3, FillHorizontal = 7, Center = 17, Start = 8388611
    }

    public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }

    public interface IViewParent : Java.Lang.IJavaObject
    {
    }

    public class View : Java.Lang.Object
    {
        private static int nextGeneratedId = 1;
        private Dictionary<int, Java.Lang.Object> keyedTags;
        internal ViewGroup ParentGroup;
        internal Func<bool> RootShown;
        internal bool Attached, Focusable, Clickable;
        internal EventHandler DefaultClick;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }

        public Context Context { get; }
        public int Id { get; set; } = -1;
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public Java.Lang.Object Tag { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IViewParent Parent => ParentGroup;
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Width { get; private set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public IBinder WindowToken => Attached ? Binder.Token : null;
        public bool IsFocused => (Context as App.Activity)?.CurrentFocus == this;

        public event EventHandler Click;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public static int GenerateViewId() => nextGeneratedId++;

        public void SetTag(int key, Java.Lang.Object tag) => (keyedTags = keyedTags ?? new Dictionary<int, Java.Lang.Object>())[key] = tag;
        public Java.Lang.Object GetTag(int key) => keyedTags != null && keyedTags.TryGetValue(key, out var t) ? t : null;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom;
        }

        public void SetBackgroundColor(Color color) { }

        // Shown: visible, and so is every parent up to a window that is on the screen.
        public bool IsShown =>
            Visibility == ViewStates.Visible && (ParentGroup != null ? ParentGroup.ShowsChild(this) && ParentGroup.IsShown : RootShown?.Invoke() == true);

        internal bool HandlesClick => Click != null || DefaultClick != null || Clickable;

        public virtual bool PerformClick()
        {
            if (Click != null) Click(this, EventArgs.Empty);
            else if (DefaultClick != null) DefaultClick(this, EventArgs.Empty);
            else return false;
            return true;
        }

        public bool RequestFocus()
        {
            var activity = Context as App.Activity;
            if (activity == null || !Focusable || !IsShown) return false;
            var old = activity.CurrentFocus;
            if (old == this) return true;
            activity.CurrentFocus = this;
            old?.FocusChange?.Invoke(old, new FocusChangeEventArgs(false));
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        public void ClearFocus()
        {
            if (Context is App.Activity activity && activity.CurrentFocus == this)
            {
                activity.CurrentFocus = null;
                FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
            }
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        /// <summary>
        /// Every view measures 0 by 0 here whatever the specs; Android's default takes the spec
        /// size for an exact or at-most spec and the suggested minimum for an unspecified one.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(0, 0);

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        // Nothing calls Measure or Layout during a run; Layout keeps the place it is given.
        public void Layout(int l, int t, int r, int b)
        {
            // Only left, top and width are kept, and OnLayout always gets changed as false;
            // Android also records the bottom edge and height and reports whether the bounds
            // changed.
            Left = l; Top = t; Width = r - l;
            OnLayout(false, l, t, r, b);
        }
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnAttachedToWindow() { }

        internal virtual void DispatchAttach()
        {
            if (Attached) return;
            Attached = true;
            OnAttachedToWindow();
        }

        // The animation ends at once: its end event comes with the next message on the UI thread.
        public void StartAnimation(Animation animation) => Looper.Main.Post(() => animation.End());

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public View FindViewById(int id) => id == -1 ? null : FindView(v => v.Id == id);
        public View FindViewWithTag(Java.Lang.Object tag) => tag == null ? null : FindView(v => tag.Equals(v.Tag));
        internal virtual View FindView(Func<View, bool> match) => match(this) ? this : null;

        // Layout attributes this view reads; the inflater has already set id, tag, visibility and enabled.
        internal virtual void Inflated(XmlAttrs attrs) { }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3fffffff) | (int)mode;
            public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xc0000000));
        }
    }

    public class ViewGroup : View, IViewParent
    {
        internal readonly List<View> Children = new List<View>();
        private bool fillPending;

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        // Lists lay out their rows (Fill) on the next UI message, once however often it is asked for before then.
        internal void RequestFill()
        {
            if (fillPending) return;
            fillPending = true;
            Looper.Main.Post(() =>
            {
                fillPending = false;
                Fill();
            });
        }

        internal virtual void Fill() { }

        public int ChildCount => Children.Count;
        public View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;

        public void AddView(View child) => AddView(child, -1);

        /// <summary>
        /// A child that already has a parent is moved here from its old parent, where Android
        /// throws an IllegalStateException until it is removed first.
        /// </summary>
        public void AddView(View child, int index)
        {
            var p = child.LayoutParameters ?? GenerateDefaultLayoutParams();
            if (!CheckLayoutParams(p)) p = GenerateLayoutParams(p);
            child.LayoutParameters = p;
            child.ParentGroup?.Children.Remove(child);
            child.ParentGroup = this;
            if (index < 0 || index > Children.Count) Children.Add(child);
            else Children.Insert(index, child);
            if (Attached) child.DispatchAttach();
        }

        public void AddView(View child, int index, LayoutParams p)
        {
            child.LayoutParameters = p;
            AddView(child, index);
        }

        /// <summary>
        /// The removed view stays marked as attached here, while Android detaches it from the
        /// window; RemoveAllViews does the same.
        /// </summary>
        public void RemoveView(View view)
        {
            if (Children.Remove(view)) view.ParentGroup = null;
        }

        public void RemoveAllViews()
        {
            foreach (var c in Children) c.ParentGroup = null;
            Children.Clear();
        }

        /// <summary>
        /// These defaults make MarginLayoutParams here, where Android's ViewGroup makes plain
        /// LayoutParams.
        /// </summary>
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new MarginLayoutParams(Context, attrs);
        protected virtual LayoutParams GenerateLayoutParams(LayoutParams p) => new MarginLayoutParams(p);
        protected virtual LayoutParams GenerateDefaultLayoutParams() => new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        protected virtual bool CheckLayoutParams(LayoutParams p) => p != null;

        internal virtual bool ShowsChild(View child) => true;

        internal override void DispatchAttach()
        {
            if (Attached) return;
            base.DispatchAttach();
            foreach (var c in Children.ToList()) c.DispatchAttach();
        }

        internal override View FindView(Func<View, bool> match)
        {
            if (match(this)) return this;
            foreach (var c in Children)
            {
                var found = c.FindView(match);
                if (found != null) return found;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, WrapContent = -2;
            internal string Gravity;

            public LayoutParams(int width, int height) { Width = width; Height = height; }

            public LayoutParams(Context c, IAttributeSet attrs)
            {
                var a = attrs as XmlAttrs;
                Width = Size(a?.Android("layout_width"));
                Height = Size(a?.Android("layout_height"));
                Gravity = a?.Android("layout_gravity");
            }

            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { Gravity = source.Gravity; }

            public int Width { get; set; }
            public int Height { get; set; }

            /// <summary>
            /// An explicit size such as 48dp becomes 0 here, and a missing attribute counts as
            /// wrap_content; Android converts dimensions to pixels and throws when layout_width or
            /// layout_height is missing.
            /// </summary>
            private static int Size(string v) =>
                v == "match_parent" || v == "fill_parent" ? MatchParent : v == "wrap_content" || v == null ? WrapContent : 0;
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        private readonly Context context;
        private LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        // Reads Resources/layout/<name of the Resource.Layout field>.xml and builds its views.
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var xml = AppRes.Xml("layout", AppRes.Kind(resource) == "Layout" ? AppRes.Name(resource) : null).Root;
            // A merge root adds its children into root here even when attachToRoot is false;
            // Android throws an InflateException unless a root is given with attachToRoot true.
            if (xml.Name.LocalName == "merge")
            {
                AddChildren(root, xml);
                return root;
            }
            var view = Create(xml);
            if (root != null)
            {
                var p = root.GenerateLayoutParams(new XmlAttrs(xml));
                if (attachToRoot) root.AddView(view, -1, p);
                else view.LayoutParameters = p;
            }
            return attachToRoot && root != null ? root : view;
        }

        private View Create(XElement e)
        {
            var attrs = new XmlAttrs(e);
            var type = Find(e.Name.LocalName);
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            // Without a (Context, IAttributeSet) constructor the view is built from its
            // Context-only constructor here; Android's inflater requires the two-argument one and
            // throws otherwise.
            var view = (View)(ctor != null ? ctor.Invoke(new object[] { context, attrs }) : Activator.CreateInstance(type, context));
            var id = attrs.Android("id");
            if (id != null) view.Id = AppRes.ParseId(id);
            var tag = attrs.Android("tag");
            if (tag != null) view.Tag = AppRes.Text(tag);
            var visibility = attrs.Android("visibility");
            if (visibility != null) view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (attrs.Android("enabled") == "false") view.Enabled = false;
            if (attrs.Android("focusable") == "true" || attrs.Android("focusableInTouchMode") == "true") view.Focusable = true;
            view.Inflated(attrs);
            if (view is ViewGroup group) AddChildren(group, e);
            return view;
        }

        private void AddChildren(ViewGroup parent, XElement e)
        {
            foreach (var child in e.Elements())
            {
                if (child.Name.LocalName == "include")
                {
                    // Only the include's id is carried over here; Android also applies the
                    // include's layout attributes and its visibility to the included root.
                    var included = Inflate(AppRes.Ref((string)child.Attribute("layout")), parent, false);
                    var id = new XmlAttrs(child).Android("id");
                    if (id != null) included.Id = AppRes.ParseId(id);
                    parent.AddView(included);
                    continue;
                }
                var view = Create(child);
                parent.AddView(view, -1, parent.GenerateLayoutParams(new XmlAttrs(child)));
            }
        }

        // Framework names from Android.Widget / Android.Views, android.support.* from Android.Support.*, and any
        // other dotted name from the loaded assemblies (the app's own controls), matched without case.
        internal static Type Find(string name)
        {
            lock (types)
            {
                if (types.TryGetValue(name, out var known)) return known;
                var mine = typeof(View).Assembly;
                Type t;
                if (!name.Contains('.'))
                    t = mine.GetType("Android.Widget." + name) ?? mine.GetType("Android.Views." + name);
                else if (name.StartsWith("android."))
                    t = mine.GetTypes().FirstOrDefault(x => string.Equals(x.FullName, name, StringComparison.OrdinalIgnoreCase));
                else
                    t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
                        .FirstOrDefault(x => string.Equals(x.FullName.Replace('+', '.'), name, StringComparison.OrdinalIgnoreCase));
                if (t == null || !typeof(View).IsAssignableFrom(t))
                    throw new Exception("Android.Views.InflateException: Error inflating class " + name);
                return types[name] = t;
            }
        }

        private static IEnumerable<Type> Types(System.Reflection.Assembly a)
        {
            try { return a.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }

    public interface IMenu : Java.Lang.IJavaObject
    {
        IMenuItem FindItem(int id);
    }

    public interface IMenuItem : Java.Lang.IJavaObject
    {
        int ItemId { get; }
        View ActionView { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetChecked(bool check);
        IMenuItem SetIcon(int iconRes);
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        public readonly List<MenuItem> Items = new List<MenuItem>();
        public Action<MenuItem> ActionViewSet;
        public Context Context;
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        private View actionView;
        public Menu Owner;
        public string Title, Icon;
        public MenuItem(int id) { ItemId = id; }
        public Context Context => Owner?.Context;
        public int ItemId { get; }
        public bool IsVisible { get; private set; } = true;
        public bool IsChecked { get; private set; }

        public View ActionView
        {
            get => actionView;
            set
            {
                actionView = value;
                if (value != null)
                {
                    value.Id = ItemId;
                    Owner?.ActionViewSet?.Invoke(this);
                }
            }
        }

        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetChecked(bool check) { IsChecked = check; return this; }
        public IMenuItem SetIcon(int iconRes) { Icon = AppRes.Name(iconRes); return this; }
    }

    // Reads Resources/menu/<name>.xml; items in groups count as the menu's own; an item's actionViewClass or
    // actionLayout becomes its action view.
    public class MenuInflater : Java.Lang.Object
    {
        private readonly Context context;
        public MenuInflater(Context context) { this.context = context; }

        public void Inflate(int menuRes, IMenu menu)
        {
            var m = (Menu)menu;
            m.Context = m.Context ?? context;
            // Items inside a nested menu element also join this menu's own list, where Android
            // keeps them in their submenu.
            foreach (var e in AppRes.Xml("menu", AppRes.Name(menuRes)).Root.Descendants().Where(d => d.Name.LocalName == "item"))
            {
                var a = new XmlAttrs(e);
                // An item without an id gets a generated one here, where Android gives it 0.
                var item = new MenuItem(AppRes.ParseId(a.Android("id") ?? "@+id/menu_item_" + m.Items.Count))
                {
                    Owner = m,
                    Title = AppRes.Text(a.Android("title")),
                    Icon = a.Android("icon")?.Substring(a.Android("icon").IndexOf('/') + 1)
                };
                if (a.Android("visible") == "false") item.SetVisible(false);
                if (a.Android("checked") == "true") item.SetChecked(true);
                m.Items.Add(item);
                var viewClass = a.App("actionViewClass");
                if (viewClass != null) item.ActionView = (View)Activator.CreateInstance(LayoutInflater.Find(viewClass), context);
                var layout = a.App("actionLayout");
                if (layout != null) item.ActionView = LayoutInflater.From(context).Inflate(AppRes.Ref(layout), null);
            }
        }
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        internal void End() => AnimationEnd?.Invoke(this, new AnimationEndEventArgs());

        public class AnimationEndEventArgs : EventArgs
        {
        }
    }

    public static class AnimationUtils
    {
        /// <summary>
        /// The id is ignored and a blank animation is returned, where Android loads the named
        /// animation resource.
        /// </summary>
        public static Animation LoadAnimation(Context context, int id) => new Animation();
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0 }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => windowToken != null;
    }
}
