// Stand-in for the phone itself, as a driver for a host program: it launches the app's MainLauncher
// activity, runs the user's input on the UI thread, waits until the app is idle and writes the screen as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    // Commands (ids are Resource.Id names, rows count from 0), as Execute takes them:
    //   screen | tap ID [ROW] | type ID TEXT | pick ID ROW | check ID [ROW] | menu ID | menu home | drawer ID |
    //   dialog TEXT | back | tab N | scroll ID | search TEXT | suggest N | submit | network on|off | start NAME
    // Execute returns null when the input was given, or why it could not be (no such view, row or button).
    // Idle (WaitIdle): the UI queue is empty, nothing runs on the UI thread, no HttpClient request of the
    // process is in flight (System.Net.Http activities: the app's RestClientHelper has its own static client),
    // no platform work runs off the UI thread (filtering, suggestion queries, image loads), and all of this has
    // held for QuietMs, which covers the app's own hops between pool threads.
    public sealed class Device
    {
        private static readonly object logGate = new object();
        private static volatile bool network = true;

        public static TextWriter LogWriter { get; set; } = Console.Out;
        public static bool NetworkConnected => network;

        public int QuietMs { get; set; } = 150;
        public Exception Crash => Looper.Main?.Crash;
        public bool Exited => ActivityStack.Exited;
        public bool IsRunning => Looper.Main != null && !Looper.Main.Stopped && !Exited;
        public Activity CurrentActivity => OnUi(() => ActivityStack.Top);

        internal static void Log(string line)
        {
            lock (logGate) LogWriter?.WriteLine("log: " + line.Replace("\n", "\nlog: "));
        }

        // Finds the app's resources and its [Activity(MainLauncher = true)] and starts it on a new UI thread.
        public void Launch(Assembly app)
        {
            if (Looper.Main != null) throw new InvalidOperationException("The app is already running.");
            Work.TrackHttp();
            AppRes.Init(app);
            var launcher = AppRes.App.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("No MainLauncher activity in " + AppRes.App.GetName().Name);
            Looper.Main = new Looper();
            Looper.Main.Post(() => ActivityStack.Launch(new Intent(null, launcher)));
        }

        // Ends the app's UI thread; nothing more runs on it.
        public void Stop() => Looper.Main?.Quit();

        public T OnUi<T>(Func<T> f) => Looper.Main.Invoke(f);

        public bool WaitIdle(int timeoutMs = 30000)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            long quietSince = -1, poolWork = -1;
            while (clock.ElapsedMilliseconds < timeoutMs)
            {
                if (Looper.Main.Stopped) return true;
                // Work the app queued on the thread pool (continuations, Task.Run) counts as busy too.
                var pool = ThreadPool.CompletedWorkItemCount + ThreadPool.PendingWorkItemCount;
                if (!Looper.Main.Quiet || Work.Pending > 0 || pool != poolWork) { quietSince = -1; poolWork = pool; }
                else if (quietSince < 0) quietSince = clock.ElapsedMilliseconds;
                else if (clock.ElapsedMilliseconds - quietSince >= QuietMs) return true;
                Thread.Sleep(5);
            }
            return false;
        }

        // The device's network; the app hears of a change through Plugin.Connectivity.
        public void SetNetwork(bool connected)
        {
            if (network == connected) return;
            network = connected;
            Looper.Main?.Post(() => Plugin.Connectivity.DeviceConnectivity.Instance.Changed());
        }

        public string Execute(string commandLine)
        {
            var line = commandLine.Trim();
            if (line.Length == 0) return null;
            var space = line.IndexOf(' ');
            var command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            var words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (command == "screen") return null;
            if (command == "network")
            {
                if (rest != "on" && rest != "off") return "network takes on or off";
                SetNetwork(rest == "on");
                return null;
            }
            if (!IsRunning) return "the app is not running";
            if (CurrentActivity == null) return "no activity on the screen";
            int Number(int i) => words.Length > i && int.TryParse(words[i], out var n) ? n : -1;
            string Text() => Unquote(space < 0 || words.Length < 2 ? "" : rest.Substring(rest.IndexOf(' ') + 1).Trim());
            switch (command)
            {
                case "tap": return words.Length < 1 ? "tap ID [ROW]" : OnUi(() => Tap(words[0], Number(1)));
                case "type": return words.Length < 1 ? "type ID TEXT" : OnUi(() => TypeText(words[0], Text()));
                case "pick": return words.Length < 2 || Number(1) < 0 ? "pick ID ROW" : OnUi(() => Pick(words[0], Number(1)));
                case "check": return words.Length < 1 ? "check ID [ROW]" : OnUi(() => Check(words[0], Number(1)));
                case "menu": return words.Length < 1 ? "menu ID" : OnUi(() => ClickMenu(words[0]));
                case "drawer": return words.Length < 1 ? "drawer ID" : OnUi(() => Drawer(words[0]));
                case "dialog": return OnUi(() => PressButton(Unquote(rest)));
                case "back": return OnUi(Back);
                case "tab": return Number(0) < 0 ? "tab N" : OnUi(() => SelectTab(Number(0)));
                case "scroll": return words.Length < 1 ? "scroll ID" : OnUi(() => Scroll(words[0]));
                case "search": return OnUi(() => WithSearch(s => { s.RequestFocus(); s.SetQuery(Unquote(rest), false); }));
                case "suggest": return Number(0) < 0 ? "suggest N" : OnUi(() => Suggest(Number(0)));
                case "submit": return OnUi(() => WithSearch(s => s.Submit()));
                case "start": return words.Length < 1 ? "start NAME" : OnUi(() => Start(words[0]));
                default: return "unknown command: " + command;
            }
        }

        private static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;

        // ---- input ----

        private string Tap(string id, int row)
        {
            var view = FindView(id, row);
            return view == null ? Missing(id, row) : Covered(view) ?? Click(view);
        }

        // A tap goes to the nearest view that takes clicks: a list row's item click, or the view's own click.
        // A focusable view not yet focused takes the focus first, and that first tap does no more.
        private static string Click(View view)
        {
            for (var v = view; v != null; v = v.ParentGroup)
            {
                if (v.ParentGroup is AdapterView list && !v.HandlesClick)
                {
                    var position = list.Children.IndexOf(v);
                    if (list.ParentGroup == null && Completion(list) is AutoCompleteTextView field) field.PerformCompletion(position);
                    else list.PerformItemClick(v, position, position);
                    return null;
                }
                if (!v.HandlesClick) continue;
                if (!v.Enabled) return Name(v) + " is disabled";
                if (v.Focusable && !v.IsFocused && v.RequestFocus()) return null;
                v.PerformClick();
                return null;
            }
            if (view.Focusable) view.RequestFocus();
            return null;
        }

        private static AutoCompleteTextView Completion(AdapterView list) =>
            All(ActivityStack.Top?.Decor).OfType<AutoCompleteTextView>().FirstOrDefault(a => a.DropDown == list);

        private string TypeText(string id, string text)
        {
            if (!(FindView(id, -1) is EditText field)) return FindView(id, -1) == null ? Missing(id, -1) : id + " is not editable";
            if (!field.Enabled) return id + " is disabled";
            var covered = Covered(field);
            if (covered != null) return covered;
            field.RequestFocus();
            field.Error = null;
            field.Text = text;
            return null;
        }

        private string Pick(string id, int row)
        {
            var view = FindView(id, -1);
            if (view is AutoCompleteTextView field)
            {
                if (!field.DropDownShowing || row >= field.DropDown.ChildCount) return id + " shows no row " + row;
                field.PerformCompletion(row);
                return null;
            }
            var list = view as ListView ?? Roots().Where(r => r.Kind == "popup").SelectMany(r => Shown(r.Root)).OfType<ListView>().FirstOrDefault();
            if (list == null) return view == null ? "no dropdown or popup list for " + id : id + " has no dropdown";
            return row < list.ChildCount ? Click(list.GetChildAt(row)) : Missing(id, row);
        }

        private string Check(string id, int row)
        {
            var view = FindView(id, row);
            if (!(view is CompoundButton box)) return view == null ? Missing(id, row) : id + " is not a check box";
            if (!box.Enabled) return id + " is disabled";
            var covered = Covered(box);
            if (covered != null) return covered;
            box.PerformClick();
            return null;
        }

        private static string ClickMenu(string id)
        {
            var activity = ActivityStack.Top;
            var covered = Covered(null);
            if (covered != null) return covered;
            if (id == "home")
            {
                if (activity.ActionBarToolbar?.HomeShown != true) return "no home button";
                activity.OnOptionsItemSelected(new Views.MenuItem(Android.Resource.Id.Home));
                return null;
            }
            var item = activity.ActiveMenu.Items.FirstOrDefault(i => i.IsVisible && AppRes.IdName(i.ItemId) == id);
            if (item == null) return "no menu item " + id;
            activity.OnOptionsItemSelected(item);
            return null;
        }

        private static string Drawer(string id)
        {
            var activity = ActivityStack.Top;
            var nav = All(activity.Decor).OfType<NavigationView>().FirstOrDefault();
            var item = nav?.MenuItems.Items.FirstOrDefault(i => i.IsVisible && AppRes.IdName(i.ItemId) == id);
            if (item == null) return "no drawer item " + id;
            var covered = Covered(nav);
            if (covered != null) return covered;
            (nav.ParentGroup as DrawerLayout)?.OpenDrawer((int)GravityFlags.Start);
            nav.Select(item);
            return null;
        }

        private string PressButton(string text)
        {
            var button = Roots().SelectMany(r => Shown(r.Root)).OfType<Button>()
                .FirstOrDefault(b => string.Equals(b.Text, text, StringComparison.OrdinalIgnoreCase));
            return button == null ? "no button " + text : Click(button);
        }

        private string Back()
        {
            var top = Roots().FirstOrDefault(r => r.Kind == "dialog" || r.Kind == "popup");
            if (top is Dialog dialog)
            {
                if (dialog.Cancelable) dialog.Cancel();
                return null;
            }
            if (top is PopupWindow popup)
            {
                popup.Dismiss();
                return null;
            }
            var activity = ActivityStack.Top;
            var field = All(activity.Decor).OfType<AutoCompleteTextView>().FirstOrDefault(f => f.DropDownShowing);
            if (field != null)
            {
                field.DismissDropDown();
                return null;
            }
            var drawer = All(activity.Decor).OfType<DrawerLayout>().FirstOrDefault(d => d.Open);
            if (drawer != null)
            {
                drawer.CloseDrawers();
                return null;
            }
            activity.OnBackPressed();
            return null;
        }

        private string SelectTab(int n)
        {
            var tabs = Shown(ActivityStack.Top.Decor).OfType<TabLayout>().FirstOrDefault();
            var tab = tabs?.GetTabAt(n);
            if (tab == null) return "no tab " + n;
            var covered = Covered(tabs);
            if (covered != null) return covered;
            tab.Select();
            return null;
        }

        private string Scroll(string id)
        {
            var view = FindView(id, -1);
            if (view == null) return Missing(id, -1);
            (view as RecyclerView)?.ScrollToEnd();
            return null;
        }

        private string WithSearch(Action<SearchView> action)
        {
            var search = Shown(ActivityStack.Top.Decor).OfType<SearchView>().FirstOrDefault();
            if (search == null) return "no search box";
            var covered = Covered(search);
            if (covered != null) return covered;
            action(search);
            return null;
        }

        private string Suggest(int n)
        {
            var search = Shown(ActivityStack.Top.Decor).OfType<SearchView>().FirstOrDefault();
            if (search == null) return "no search box";
            if (!search.IsFocused || n >= search.SuggestionsAdapter.Count) return "no suggestion " + n;
            search.ClickSuggestion(n);
            return null;
        }

        private static string Start(string name)
        {
            var type = AppRes.App.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
            if (type == null) return "no activity " + name;
            var from = ActivityStack.Top;
            ActivityStack.Start(new Intent(from, type));
            return null;
        }

        // ---- finding views ----

        // What is on the screen, top first: the top activity's dialogs and popups, snackbar and toast, then the activity.
        private static IEnumerable<IOverlay> Roots()
        {
            var top = ActivityStack.Top;
            return Overlays.Shown.Where(o => o.Owner == top || o.Kind == "toast").Reverse();
        }

        private static IEnumerable<View> Shown(View v)
        {
            if (v == null || !OnScreen(v)) yield break;
            yield return v;
            foreach (var child in Children(v))
                foreach (var d in Shown(child))
                    yield return d;
        }

        private static IEnumerable<View> All(View v)
        {
            if (v == null) yield break;
            yield return v;
            if (v is ViewGroup g)
                foreach (var child in g.Children.ToList())
                    foreach (var d in All(child))
                        yield return d;
        }

        private static bool OnScreen(View v) =>
            v.Visibility == ViewStates.Visible && (v as TextView)?.NoHeight != true && (v.ParentGroup == null || v.ParentGroup.ShowsChild(v)) &&
            Math.Abs(v.TranslationY) < v.Context.Resources.DisplayMetrics.HeightPixels && Math.Abs(v.TranslationX) < v.Context.Resources.DisplayMetrics.WidthPixels;

        private static IEnumerable<View> Children(View v)
        {
            var children = v is ViewGroup g ? g.Children.ToList() : new List<View>();
            if (v is AutoCompleteTextView f && f.DropDownShowing) children.Add(f.DropDown);
            return children;
        }

        private static IEnumerable<View> Everything()
        {
            var top = ActivityStack.Top;
            return Roots().Select(r => r.Root).Concat(new View[] { top?.Decor }).SelectMany(Shown);
        }

        // In a list, row N is the list's row (a RecyclerView's adapter position); elsewhere it is the Nth view of that name.
        private static View FindView(string id, int row)
        {
            if (row < 0) return Everything().FirstOrDefault(v => NameOf(v) == id);
            foreach (var list in Everything().Where(v => v is AdapterView || v is RecyclerView).Cast<ViewGroup>())
            {
                var index = list is RecyclerView recycler ? row - recycler.First : row;
                var rowView = list.GetChildAt(index);
                if (rowView == null) continue;
                if (NameOf(list) == id) return rowView;
                var found = Shown(rowView).FirstOrDefault(v => NameOf(v) == id);
                if (found != null) return found;
            }
            return Everything().Where(v => NameOf(v) == id).Skip(row).FirstOrDefault();
        }

        private static string Missing(string id, int row) => row < 0 ? "no view " + id + " on the screen" : "no view " + id + " in row " + row;

        // A view's name on the screen: its Resource.Id name, else a text tag (as the app's chips carry).
        private static string NameOf(View v) => AppRes.IdName(v.Id) ?? (v.Tag as Java.Lang.String)?.ToString();

        private static string Name(View v) => NameOf(v) ?? v.GetType().Name;

        // A dialog on the screen takes every touch; a tap beside an open popup only closes the popup.
        private static string Covered(View target)
        {
            var cover = Roots().FirstOrDefault(r => r.Kind == "dialog" || r.Kind == "popup");
            if (cover == null || (target != null && RootOf(target) == cover.Root)) return null;
            if (cover is PopupWindow popup)
            {
                popup.Dismiss();
                return "the tap closed the popup";
            }
            return "a dialog covers the screen";
        }

        private static View RootOf(View v)
        {
            while (v.ParentGroup != null) v = v.ParentGroup;
            return v;
        }

        // ---- the screen as text ----

        public string Screen()
        {
            if (!IsRunning) return Ended();
            return OnUi(() =>
            {
                var text = new StringBuilder();
                var top = ActivityStack.Top;
                if (top == null) return "no activity on the screen\n";
                text.Append("activity: ").Append(top.GetType().Name).Append(" \"").Append(top.Title).Append('"')
                    .Append("   (back stack: ").Append(string.Join(" > ", ActivityStack.Stack.Select(a => a.GetType().Name))).AppendLine(")");
                if (top.ActionBarToolbar == null && top.OptionsMenu != null && top.OptionsMenu.Items.Count > 0)
                    text.AppendLine("menu:" + Items(top.OptionsMenu));
                foreach (var child in top.Decor.Children) Write(text, child, 0);
                foreach (var o in Roots().Reverse())
                {
                    if (o is ProgressDialog progress)
                        text.AppendLine("progress dialog: " + Quote(progress.TitleView.Text) + (progress.MessageView.Text.Length > 0 ? " " + Quote(progress.MessageView.Text) : ""));
                    else if (o is AlertDialog alert)
                    {
                        text.AppendLine("dialog: " + Quote(alert.TitleView.Text));
                        if (alert.MessageView.Text.Length > 0) text.AppendLine("  " + Quote(alert.MessageView.Text));
                        text.AppendLine("  buttons: " + string.Join(" ", Shown(alert.Root).OfType<Button>().Select(b => "[" + b.Text + "]")));
                    }
                    else if (o.Kind == "popup")
                    {
                        text.AppendLine("popup:");
                        Write(text, o.Root, 1);
                    }
                    else
                    {
                        var words = Shown(o.Root).OfType<TextView>().Where(t => t.Text.Length > 0);
                        text.AppendLine(o.Kind + ": " + string.Join(" ", words.Select(t => t is Button ? "[" + t.Text + "]" : Quote(t.Text))));
                    }
                }
                return text.ToString();
            }) ?? Ended();
        }

        private string Ended() =>
            Crash != null ? "app crashed: " + Crash.GetType().FullName + ": " + Crash.Message + "\n" : Exited ? "app exited\n" : "app not launched\n";

        private static void Write(StringBuilder text, View v, int depth)
        {
            if (!OnScreen(v)) return;
            var line = Describe(v);
            if (line != null) text.Append(' ', depth * 2).AppendLine(line);
            var inner = line == null ? depth : depth + 1;
            if (v is AdapterView || v is RecyclerView)
            {
                var first = (v as RecyclerView)?.First ?? 0;
                var rows = ((ViewGroup)v).Children;
                for (var i = 0; i < rows.Count; i++)
                {
                    text.Append(' ', inner * 2).AppendLine("[" + (first + i) + "]");
                    Write(text, rows[i], inner + 1);
                }
                return;
            }
            if (v is SearchView search && search.IsFocused && search.SuggestionsAdapter.Count > 0)
            {
                text.Append(' ', inner * 2).AppendLine("suggestions:");
                for (var i = 0; i < search.SuggestionsAdapter.Count; i++)
                    text.Append(' ', inner * 2 + 2).AppendLine("[" + i + "] " + Quote(((TextView)search.SuggestionsAdapter.GetView(i, null, search)).Text));
            }
            foreach (var child in Children(v))
            {
                if (child is ListView dropDown && v is AutoCompleteTextView)
                {
                    text.Append(' ', inner * 2).AppendLine("dropdown:");
                    Write(text, dropDown, inner + 1);
                }
                else Write(text, child, inner);
            }
            if (v is NavigationView nav)
                foreach (var item in nav.MenuItems.Items.Where(i => i.IsVisible))
                    text.Append(' ', inner * 2).AppendLine("item " + AppRes.IdName(item.ItemId) + " " + Quote(item.Title) + (item.IsChecked ? " [x]" : ""));
        }

        // One line for a view worth showing (an id, text, image or state); null for a bare container.
        private static string Describe(View v)
        {
            var id = NameOf(v);
            var s = new StringBuilder(v.GetType().Name);
            if (id != null) s.Append(' ').Append(id);
            var worth = id != null;
            switch (v)
            {
                case Toolbar bar:
                    s.Append(' ').Append(Quote(bar.Title));
                    if (bar.HomeShown) s.Append(" [home").Append(bar.NavigationIcon == null ? "" : ": " + bar.NavigationIcon).Append(']');
                    if (bar.MenuItems.Items.Count > 0) s.Append(" menu:").Append(Items(bar.MenuItems));
                    return s.ToString();
                case TabLayout tabs:
                    return s.Append(" tabs:").Append(string.Concat(tabs.Tabs.Select((t, i) => i == tabs.SelectedTabPosition ? " [" + t.Text + "]" : " " + Quote(t.Text)))).ToString();
                case SearchView search:
                    return s.Append(" query=").Append(Quote(search.Query)).Append(search.Query.Length == 0 && search.Hint != null ? " hint=" + Quote(search.Hint) : "").ToString();
                case NavigationView _:
                    return s.ToString();
                case TextView t:
                    if (t.Text.Length > 0) s.Append(' ').Append(Quote(t.Text));
                    else if (!string.IsNullOrEmpty(t.Hint)) s.Append(" hint=").Append(Quote(t.Hint));
                    if (!string.IsNullOrEmpty(t.Error)) s.Append(" error=").Append(Quote(t.Error));
                    if (t is CompoundButton box) s.Append(box.Checked ? " [x]" : " [ ]");
                    worth |= t.Text.Length > 0 || t is CompoundButton || !string.IsNullOrEmpty(t.Error);
                    break;
                case ImageView image:
                    if (image.Image != null) s.Append(" image=").Append(image.Image);
                    worth |= image.Image != null;
                    break;
                case RatingBar rating:
                    s.Append(" rating=").Append(rating.Rating);
                    worth = true;
                    break;
                case ListView list:
                    s.Append(" (").Append(list.ChildCount).Append(" rows)");
                    worth = true;
                    break;
                case RecyclerView recycler:
                    s.Append(" (rows ").Append(recycler.ChildCount == 0 ? "none" : recycler.First + "-" + (recycler.First + recycler.ChildCount - 1)).Append(" of ").Append(recycler.ItemCount).Append(')');
                    worth = true;
                    break;
            }
            if (!v.Enabled) s.Append(" (disabled)");
            if (worth && v.IsFocused) s.Append(" (focused)");
            return worth ? s.ToString() : null;
        }

        private static string Items(Views.Menu menu) =>
            string.Concat(menu.Items.Where(i => i.IsVisible).Select(i => " " + AppRes.IdName(i.ItemId) + (i.Title == null ? "" : " " + Quote(i.Title)) + (i.Icon == null ? "" : " icon=" + i.Icon)));

        private static string Quote(string s) => "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
    }
}
