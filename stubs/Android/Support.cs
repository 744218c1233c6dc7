// Stand-in for the Xamarin Android support libraries: Android.Support.V4 (fragments, ViewPager, DrawerLayout,
// MenuItemCompat, CursorAdapter), Android.Support.V7 (AppCompatActivity, Toolbar, RecyclerView, CardView,
// SearchView) and Android.Support.Design (TabLayout, Snackbar, NavigationView, FloatingActionButton).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Host;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object
    {
        internal Activity.Life State;
        internal int ContainerId;

        public Bundle Arguments { get; set; }
        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public Android.Views.View View { get; internal set; }

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
    }

    // Added fragments follow their activity: created with a view in their container, then started, resumed,
    // paused and stopped with it. Transactions run once the activity has started, as the next UI message.
    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity host;
        private readonly List<Fragment> added = new List<Fragment>();
        private readonly List<Action> pending = new List<Action>();
        internal FragmentManager(FragmentActivity host) { this.host = host; }

        public IList<Fragment> Fragments => added.ToList();
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        internal void Enqueue(IEnumerable<Action> ops)
        {
            pending.AddRange(ops);
            if (host.State >= Activity.Life.Started) Looper.Main.Post(ExecutePending);
        }

        internal void ExecutePending()
        {
            var ops = pending.ToList();
            pending.Clear();
            foreach (var op in ops) op();
        }

        internal void Add(Fragment f, int containerId, ViewGroup container)
        {
            f.Activity = host;
            f.ContainerId = containerId;
            added.Add(f);
            f.OnCreate(null);
            f.View = f.OnCreateView(host.LayoutInflater, container, null);
            if (f.View != null) container?.AddView(f.View);
            f.OnActivityCreated(null);
            f.State = Activity.Life.Created;
            Move(f, host.State);
        }

        internal void Replace(int containerId, Fragment f)
        {
            foreach (var old in added.Where(x => x.ContainerId == containerId).ToList())
            {
                Move(old, Activity.Life.Stopped);
                old.OnDestroyView();
                (old.View?.Parent as ViewGroup)?.RemoveView(old.View);
                old.OnDestroy();
                added.Remove(old);
            }
            Add(f, containerId, host.FindViewById<ViewGroup>(containerId));
        }

        internal void MoveAll(Activity.Life state)
        {
            foreach (var f in added.ToList()) Move(f, state);
        }

        private static void Move(Fragment f, Activity.Life target)
        {
            if ((target == Activity.Life.Started || target == Activity.Life.Resumed) && (f.State == Activity.Life.Created || f.State == Activity.Life.Stopped))
            {
                f.OnStart();
                f.State = Activity.Life.Started;
            }
            if (target == Activity.Life.Resumed && f.State != Activity.Life.Resumed)
            {
                f.State = Activity.Life.Resumed;
                f.OnResume();
            }
            if ((target == Activity.Life.Paused || target == Activity.Life.Stopped) && f.State == Activity.Life.Resumed)
            {
                f.State = Activity.Life.Paused;
                f.OnPause();
            }
            if (target == Activity.Life.Stopped && (f.State == Activity.Life.Paused || f.State == Activity.Life.Started))
            {
                f.State = Activity.Life.Stopped;
                f.OnStop();
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager manager;
        private readonly List<Action> ops = new List<Action>();
        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            ops.Add(() => manager.Replace(containerViewId, fragment));
            return this;
        }

        public int Commit()
        {
            manager.Enqueue(ops);
            // Always returns 0, unlike the support library, which returns the back-stack entry id,
            // or a negative value when the transaction was not added to the back stack.
            return 0;
        }
    }

    public class FragmentActivity : Activity
    {
        private FragmentManager manager;
        public FragmentManager SupportFragmentManager => manager = manager ?? new FragmentManager(this);

        internal override void FragmentsTo(Life state)
        {
            if (state == Life.Started) SupportFragmentManager.ExecutePending();
            SupportFragmentManager.MoveAll(state);
        }
    }

    public abstract class FragmentPagerAdapter : PagerAdapter
    {
        internal readonly FragmentManager Manager;
        protected FragmentPagerAdapter(FragmentManager fm) { Manager = fm; }
        public abstract Fragment GetItem(int position);
    }
}

namespace Android.Support.V4.View
{
    using Android.Support.V4.App;

    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
    }

    // The shown page and its neighbours are made (a fragment adapter's pages join its FragmentManager);
    // only the current page counts as shown.
    public class ViewPager : ViewGroup
    {
        private PagerAdapter adapter;
        private int current;
        private readonly Dictionary<int, Fragment> pages = new Dictionary<int, Fragment>();

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                current = 0;
                Looper.Main.Post(Populate);
            }
        }

        public int CurrentItem
        {
            get => current;
            set
            {
                // An index out of range is ignored here, unlike ViewPager, which clamps it to the
                // first or last page and selects that page.
                if (value == current || adapter == null || value < 0 || value >= adapter.Count) return;
                current = value;
                PageSelected?.Invoke(this, new PageSelectedEventArgs(value));
                Populate();
            }
        }

        private void Populate()
        {
            if (!(adapter is FragmentPagerAdapter fragments)) return;
            for (var i = Math.Max(0, current - 1); i <= Math.Min(adapter.Count - 1, current + 1); i++)
            {
                if (pages.ContainsKey(i)) continue;
                // Pages that leave the window stay added and keep following the activity's
                // lifecycle, unlike FragmentPagerAdapter, which detaches their views until they
                // come back into range.
                var f = pages[i] = fragments.GetItem(i);
                fragments.Manager.Add(f, Id, this);
            }
        }

        internal override bool ShowsChild(Android.Views.View child) => pages.TryGetValue(current, out var f) && f.View == child;

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }

    public static class MenuItemCompat
    {
        public static IMenuItem SetActionView(IMenuItem item, int resId)
        {
            var menuItem = (Android.Views.MenuItem)item;
            menuItem.ActionView = LayoutInflater.From(menuItem.Context).Inflate(resId, null);
            return item;
        }

        public static Android.Views.View GetActionView(IMenuItem item) => item.ActionView;
    }
}

namespace Android.Support.V4.Widget
{
    // The first child is the content; the others are drawers, shown only while open.
    public class DrawerLayout : ViewGroup
    {
        internal bool Open;
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// The gravity is ignored and every drawer counts as open, unlike DrawerLayout, which opens
        /// only the drawer on that edge.
        /// </summary>
        public void OpenDrawer(int gravity) => Open = true;
        public void CloseDrawers() => Open = false;
        internal override bool ShowsChild(Android.Views.View child) => child == GetChildAt(0) || Open;
    }

    // A search view's suggestions: row n is the cursor moved to n.
    public class CursorAdapter : BaseAdapter
    {
        private readonly Context context;
        internal CursorAdapter(Context context) { this.context = context; }

        public ICursor Cursor { get; private set; }

        public void ChangeCursor(ICursor cursor)
        {
            Cursor = cursor;
            NotifyDataSetChanged();
        }

        public override int Count => Cursor?.Count ?? 0;
        public override Java.Lang.Object GetItem(int position) => Cursor != null && Cursor.MoveToPosition(position) ? (Java.Lang.Object)Cursor : null;
        public override long GetItemId(int position) => position;

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            Cursor.MoveToPosition(position);
            // Builds a new row each time, ignoring convertView, and shows only the
            // SuggestColumnText1 column, where SearchView's own suggestion rows also show the
            // second text line and icons.
            return new TextView(context) { Id = Android.Resource.Id.Text1, Text = Cursor.GetString(Cursor.GetColumnIndex(SearchManager.SuggestColumnText1)) };
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Toolbar toolbar)
        {
            ActionBarToolbar = toolbar;
            toolbar.Title = toolbar.Title ?? Title;
            SupportActionBar = new ActionBar(toolbar);
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        private readonly Toolbar toolbar;
        internal ActionBar(Toolbar toolbar) { this.toolbar = toolbar; }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => toolbar.HomeShown = showHomeAsUp;
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetHomeAsUpIndicator(int resId) => toolbar.NavigationIcon = AppRes.Name(resId);
    }
}

namespace Android.Support.V7.Widget
{
    // Holds the options menu; each item's action view is one of its children, shown while the item is.
    public class Toolbar : ViewGroup
    {
        private Android.Views.Menu menu;
        internal bool HomeShown;
        internal string NavigationIcon;

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Title { get; set; }
        internal Android.Views.Menu MenuItems => menu = menu ?? new Android.Views.Menu { Context = Context, ActionViewSet = ActionViewSet };

        private void ActionViewSet(Android.Views.MenuItem item)
        {
            foreach (var old in menu.Items.Where(i => i.ItemId == item.ItemId && i.ActionView != item.ActionView).Select(i => i.ActionView).ToList())
                RemoveView(old);
            Children.Where(c => c.Id == item.ItemId).ToList().ForEach(RemoveView);
            AddView(item.ActionView);
        }

        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, MenuItems);

        public void SetNavigationIcon(int resId)
        {
            NavigationIcon = AppRes.Name(resId);
            HomeShown = true;
        }

        internal override bool ShowsChild(Android.Views.View child) => menu?.Items.FirstOrDefault(i => i.ActionView == child)?.IsVisible ?? true;

        internal override void Inflated(XmlAttrs attrs) => Title = AppRes.Text(attrs.App("title"));
    }

    public class CardView : FrameLayout
    {
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    // Shows a window of Rows adapter rows from the first visible position; rows are bound on the next UI
    // message after SetAdapter or NotifyDataSetChanged. A change of the visible range calls OnScrolled(0, 0);
    // scrolling to the end calls OnScrolled with the distance.
    public class RecyclerView : ViewGroup
    {
        /// <summary>
        /// A fixed five rows stand for what fits on the screen, where RecyclerView lays out as many
        /// rows as its height holds.
        /// </summary>
        internal const int Rows = 5;
        private Adapter adapter;
        private LayoutManager layout;
        private readonly List<OnScrollListener> listeners = new List<OnScrollListener>();
        private List<ViewHolder> shown = new List<ViewHolder>();
        private readonly List<ViewHolder> pool = new List<ViewHolder>();
        internal int First;

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Adapter GetAdapter() => adapter;

        public void SetAdapter(Adapter value)
        {
            if (adapter != null) adapter.Changed -= RequestFill;
            adapter = value;
            if (adapter != null) adapter.Changed += RequestFill;
            First = 0;
            shown.Clear();
            pool.Clear();
            RemoveAllViews();
            RequestFill();
        }

        public void SetLayoutManager(LayoutManager value)
        {
            layout = value;
            value.Owner = this;
            RequestFill();
        }

        public void AddOnScrollListener(OnScrollListener listener) => listeners.Add(listener);
        public void ClearOnScrollListeners() => listeners.Clear();

        internal int ItemCount => adapter?.ItemCount ?? 0;

        internal override void Fill()
        {
            if (adapter == null || layout == null) return;
            var oldFirst = shown.Count == 0 ? -1 : First;
            var oldCount = shown.Count;
            First = Math.Max(0, Math.Min(First, ItemCount - Rows));
            var holders = new List<ViewHolder>();
            for (var p = First; p < Math.Min(ItemCount, First + Rows); p++)
            {
                var type = adapter.GetItemViewType(p);
                var h = shown.Concat(pool).FirstOrDefault(x => x.ViewType == type && !holders.Contains(x)) ?? adapter.OnCreateViewHolder(this, type);
                pool.Remove(h);
                h.ViewType = type;
                adapter.OnBindViewHolder(h, p);
                holders.Add(h);
            }
            pool.AddRange(shown.Where(h => !holders.Contains(h)));
            shown = holders;
            RemoveAllViews();
            foreach (var h in holders) AddView(h.ItemView);
            if (oldFirst != (shown.Count == 0 ? -1 : First) || oldCount != shown.Count)
                foreach (var l in listeners.ToList()) l.OnScrolled(this, 0, 0);
        }

        internal void ScrollToEnd()
        {
            Fill();
            var target = Math.Max(0, ItemCount - Rows);
            // Each row counts as 100 pixels: with 20 items and First at 0, the target is 15 and dy
            // is (15 - 0) * 100 = 1500.
            var dy = (target - First) * 100;
            First = target;
            Fill();
            foreach (var l in listeners.ToList())
            {
                // States 1 and 0 are RecyclerView's dragging and idle states, so listeners see a
                // drag start, the scroll, and a return to idle.
                l.OnScrollStateChanged(this, 1);
                l.OnScrolled(this, 0, dy);
                l.OnScrollStateChanged(this, 0);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal event Action Changed;
            public abstract int ItemCount { get; }
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public virtual int GetItemViewType(int position) => 0;
            public void NotifyDataSetChanged() => Changed?.Invoke();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            internal int ViewType;
            protected ViewHolder(Android.Views.View itemView) { ItemView = itemView; }
            public Android.Views.View ItemView { get; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView Owner;
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Vertical = 1;
        /// <summary>
        /// The orientation and reverse flag are ignored; rows always run top to bottom, first
        /// position first.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { }
        public int FindFirstVisibleItemPosition() => Owner == null || Owner.ChildCount == 0 ? -1 : Owner.First;
    }

    // Typing asks the searchable activity's suggestion provider (content://AUTHORITY/PATH/search_suggest_query/TEXT)
    // off the UI thread; the rows come back as the SuggestionsAdapter's cursor.
    public class SearchView : ViewGroup
    {
        private static readonly object serial = new object();
        private SearchableInfo info;

        public SearchView(Context context) : base(context)
        {
            SuggestionsAdapter = new CursorAdapter(context);
            Focusable = true;
        }
        public SearchView(Context context, IAttributeSet attrs) : this(context) { }

        public event EventHandler<SuggestionClickEventArgs> SuggestionClick;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public CursorAdapter SuggestionsAdapter { get; }
        public string Query { get; private set; } = "";
        internal string Hint => info?.Hint;

        public void SetSearchableInfo(SearchableInfo searchable) => info = searchable;

        public void SetQuery(string query, bool submit)
        {
            Query = query ?? "";
            Suggest();
            if (submit) Submit();
        }

        private void Suggest()
        {
            if (info?.SuggestAuthority == null || Query.Length < Math.Max(1, info.SuggestThreshold))
            {
                SuggestionsAdapter.ChangeCursor(null);
                return;
            }
            var query = Query;
            var uri = Android.Net.Uri.Parse("content://" + info.SuggestAuthority + "/" + (info.SuggestPath == null ? "" : info.SuggestPath + "/")
                + SearchManager.SuggestUriPathQuery + "/" + Uri.EscapeDataString(query) + "?limit=50");
            var provider = Providers.For(info.SuggestAuthority);
            Work.Background(() =>
            {
                ICursor cursor;
                lock (serial) cursor = provider?.Query(uri, null, " ?", new[] { query }, null);
                Looper.Main.Post(() => { if (Query == query) SuggestionsAdapter.ChangeCursor(cursor == null ? null : new CursorWrapper(cursor)); });
            });
        }

        internal void Submit()
        {
            var e = new QueryTextSubmitEventArgs(false, Query);
            QueryTextSubmit?.Invoke(this, e);
            if (!e.Handled) Search(Query);
        }

        internal void ClickSuggestion(int position)
        {
            var e = new SuggestionClickEventArgs(false, position);
            SuggestionClick?.Invoke(this, e);
            if (!e.Handled && SuggestionsAdapter.GetItem(position) is ICursor c)
                Search(c.GetString(c.GetColumnIndex(SearchManager.SuggestColumnIntentData)));
        }

        // What the platform does when the app leaves a submit or suggestion click unhandled.
        private void Search(string query)
        {
            if (info == null) return;
            Context.StartActivity(new Intent(Context, info.SearchActivity).PutExtra(SearchManager.Query, query));
        }

        public class SuggestionClickEventArgs : EventArgs
        {
            public SuggestionClickEventArgs(bool handled, int position) { Handled = handled; Position = position; }
            public bool Handled { get; set; }
            public int Position { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; }
            public bool Handled { get; set; }
            public string Query { get; }
        }
    }
}

namespace Android.Support.Design
{
    public partial class Resource
    {
        public partial class Id
        {
            public static int snackbar_text;
        }
    }
}

namespace Android.Support.Design.Widget
{
    public class TabLayout : ViewGroup
    {
        internal readonly List<Tab> Tabs = new List<Tab>();
        private ViewPager pager;

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int SelectedTabPosition { get; private set; }
        public Tab GetTabAt(int index) => index >= 0 && index < Tabs.Count ? Tabs[index] : null;

        public void SetupWithViewPager(ViewPager viewPager)
        {
            pager = viewPager;
            Tabs.Clear();
            // Tabs are read from the adapter only here, unlike TabLayout, which also rebuilds them
            // when the pager's adapter reports a data change.
            for (var i = 0; i < (viewPager.Adapter?.Count ?? 0); i++)
                Tabs.Add(new Tab(this, i) { Text = viewPager.Adapter.GetPageTitleFormatted(i)?.ToString() });
            SelectedTabPosition = viewPager.CurrentItem;
            viewPager.PageSelected += (s, e) => SelectedTabPosition = e.Position;
        }

        internal void Select(int index)
        {
            SelectedTabPosition = index;
            if (pager != null) pager.CurrentItem = index;
        }

        public sealed class Tab : Java.Lang.Object
        {
            private readonly TabLayout parent;
            private readonly int index;
            internal Tab(TabLayout parent, int index) { this.parent = parent; this.index = index; }

            public string Text { get; internal set; }

            public Tab SetText(string text)
            {
                Text = text;
                return this;
            }

            public void Select() => parent.Select(index);
        }
    }

    // One at a time on the screen until dismissed or replaced; its view holds the message (snackbar_text).
    public sealed class Snackbar : Java.Lang.Object, IOverlay
    {
        public const int LengthLong = 0;
        private readonly LinearLayout layout;
        private readonly Activity owner;

        private Snackbar(Android.Views.View anchor, string text)
        {
            owner = anchor.Context as Activity;
            layout = new LinearLayout(anchor.Context);
            layout.AddView(new TextView(anchor.Context) { Id = Android.Support.Design.Resource.Id.snackbar_text, Text = text });
            layout.AddView(new Button(anchor.Context) { Id = AppRes.Id("Id", "snackbar_action", -1), Visibility = ViewStates.Gone });
        }

        public Android.Views.View View => layout;
        Activity IOverlay.Owner => owner;
        string IOverlay.Kind => "snackbar";
        Android.Views.View IOverlay.Root => layout;

        /// <summary>
        /// The duration is not read, so the snackbar stays until dismissed or replaced, unlike the
        /// support library's Snackbar, which hides itself once its duration has passed.
        /// </summary>
        public static Snackbar Make(Android.Views.View view, string text, int duration) => new Snackbar(view, text);
        public void Show() => Overlays.Show(this);
    }

    // A drawer's navigation: the header layout (app:headerLayout) above the menu (app:menu).
    public class NavigationView : FrameLayout
    {
        internal readonly Android.Views.Menu MenuItems;
        private readonly List<Android.Views.View> headers = new List<Android.Views.View>();

        public NavigationView(Context context) : base(context) { MenuItems = new Android.Views.Menu { Context = context }; }
        public NavigationView(Context context, IAttributeSet attrs) : this(context) { }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;
        public IMenu Menu => MenuItems;
        public Android.Views.View GetHeaderView(int index) => headers[index];

        internal override void Inflated(XmlAttrs attrs)
        {
            var menu = attrs.App("menu");
            if (menu != null) new MenuInflater(Context).Inflate(AppRes.Ref(menu), MenuItems);
            var header = attrs.App("headerLayout");
            if (header == null) return;
            var view = LayoutInflater.From(Context).Inflate(AppRes.Ref(header), this, false);
            headers.Add(view);
            AddView(view);
        }

        internal void Select(IMenuItem item) => NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs(item));

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(IMenuItem menuItem) { MenuItem = menuItem; }
            public IMenuItem MenuItem { get; }
        }
    }

    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Host
{
    // Content providers by authority, from the [ContentProvider] classes of the app; made once.
    internal static class Providers
    {
        private static readonly Dictionary<string, ContentProvider> made = new Dictionary<string, ContentProvider>();

        public static ContentProvider For(string authority)
        {
            lock (made)
            {
                if (made.TryGetValue(authority, out var p)) return p;
                var type = AppRes.App.GetTypes().FirstOrDefault(t => typeof(ContentProvider).IsAssignableFrom(t) &&
                    (t.GetCustomAttributes(typeof(ContentProviderAttribute), false).FirstOrDefault() as ContentProviderAttribute)?.Authorities.Contains(authority) == true);
                p = type == null ? null : (ContentProvider)Activator.CreateInstance(type);
                p?.OnCreate();
                return made[authority] = p;
            }
        }
    }
}
