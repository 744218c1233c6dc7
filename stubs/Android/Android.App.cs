// Stand-in for Mono.Android's Android.App: Activity and its lifecycle (run by the activity stack below),
// the [Activity]/[IntentFilter]/[MetaData] attributes, AlertDialog, ProgressDialog and SearchManager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// No members are declared here, while Xamarin.Android's Result has Ok, Canceled and FirstUser.
    /// </summary>
    public enum Result { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public bool Exported { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        /// <summary>
        /// The actions passed in are dropped here, while Xamarin.Android's attribute keeps them in
        /// its Actions property and writes them into the generated manifest.
        /// </summary>
        public IntentFilterAttribute(string[] actions) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Resource { get; set; }
    }

    public class Activity : ContextWrapper
    {
        internal enum Life { None, Created, Started, Resumed, Paused, Stopped, Destroyed }
        internal Life State;
        internal FrameLayout Decor;
        internal Menu OptionsMenu;
        internal Android.Support.V7.Widget.Toolbar ActionBarToolbar;
        private bool menuCreated;

        public Intent Intent { get; set; }
        public string Title { get; set; }
        public bool IsFinishing { get; private set; }
        public View CurrentFocus { get; internal set; }
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public ComponentName ComponentName => new ComponentName(this, GetType());

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();

        public void SetContentView(int layoutResID)
        {
            Decor.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Decor);
        }

        public View FindViewById(int id) => Decor?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void Finish()
        {
            IsFinishing = true;
            ActivityStack.Finish(this);
        }

        // Lifecycle steps, called by the activity stack on the UI thread.
        internal void DoCreate()
        {
            Decor = new FrameLayout(this) { Id = Android.Resource.Id.Content, RootShown = () => State != Life.Destroyed };
            Decor.DispatchAttach();
            // The saved state passed here is always null, while on Android it carries the bundle
            // saved before the activity was recreated.
            OnCreate(null);
            State = Life.Created;
        }

        internal void DoStart()
        {
            OnStart();
            State = Life.Started;
            FragmentsTo(Life.Started);
        }

        internal void DoResume()
        {
            if (State == Life.Stopped)
            {
                OnRestart();
                DoStart();
            }
            OnResume();
            State = Life.Resumed;
            FragmentsTo(Life.Resumed);
            // The menu is made in the same message as the resume, so no reply the resume asked for comes before it.
            if (!menuCreated)
            {
                menuCreated = true;
                OnCreateOptionsMenu(ActiveMenu);
            }
        }

        internal void DoPause()
        {
            FragmentsTo(Life.Paused);
            OnPause();
            State = Life.Paused;
        }

        internal void DoStop()
        {
            OnStop();
            State = Life.Stopped;
        }

        internal void DoDestroy()
        {
            OnDestroy();
            State = Life.Destroyed;
            Overlays.ActivityGone(this);
        }

        internal void DoNewIntent(Intent intent)
        {
            DoPause();
            // Intent is replaced by the new intent before OnNewIntent runs, while on Android
            // Intent keeps returning the starting intent unless the app calls SetIntent.
            Intent = intent;
            OnNewIntent(intent);
            DoResume();
        }

        internal virtual void FragmentsTo(Life state) { }

        // The options menu: the support action bar's toolbar menu, or the activity's own.
        internal Menu ActiveMenu => ActionBarToolbar?.MenuItems ?? (OptionsMenu = OptionsMenu ?? new Menu { Context = this, ActionViewSet = i => Decor.AddView(i.ActionView) });
    }

    public class Dialog : Java.Lang.Object, IOverlay
    {
        internal readonly LinearLayout Root;
        internal bool Cancelable = true;

        public Dialog(Context context)
        {
            Context = context;
            Root = new LinearLayout(context);
        }

        public Context Context { get; }
        Activity IOverlay.Owner => Context as Activity;
        string IOverlay.Kind => "dialog";
        View IOverlay.Root => Root;

        public void SetCancelable(bool flag) => Cancelable = flag;
        public View FindViewById(int id) => Root.FindViewById(id);
        public void Show() => Overlays.Show(this);
        public void Dismiss() => Overlays.Hide(this);
        public event EventHandler CancelEvent;
        public void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }
    }

    // Title, message and the three buttons (button1 positive, button2 negative, button3 neutral); a button
    // that was not set stays gone. Pressing one calls its listener and dismisses the dialog, unless the app
    // put its own click handler on the button.
    public class AlertDialog : Dialog
    {
        internal readonly TextView TitleView, MessageView;
        private readonly Button[] buttons = new Button[3];

        public AlertDialog(Context context) : base(context)
        {
            Root.AddView(TitleView = new TextView(context) { Id = Android.Resource.Id.Title, Visibility = ViewStates.Gone });
            Root.AddView(MessageView = new TextView(context) { Id = Android.Resource.Id.Message, Visibility = ViewStates.Gone });
            var bar = new LinearLayout(context);
            Root.AddView(bar);
            for (var i = 0; i < 3; i++)
                bar.AddView(buttons[i] = new Button(context) { Id = Android.Resource.Id.Button1 + i, Visibility = ViewStates.Gone });
        }

        public Button GetButton(int whichButton) => whichButton < 0 && whichButton >= -3 ? buttons[-whichButton - 1] : null;

        public void SetTitle(string title) => Set(TitleView, title);
        public void SetTitle(Java.Lang.ICharSequence title) => Set(TitleView, title?.ToString());
        public void SetMessage(string message) => Set(MessageView, message);
        public void SetMessage(Java.Lang.ICharSequence message) => Set(MessageView, message?.ToString());

        private static void Set(TextView view, string text)
        {
            view.Text = text ?? "";
            view.Visibility = string.IsNullOrEmpty(text) ? ViewStates.Gone : ViewStates.Visible;
        }

        internal void SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var b = GetButton(which);
            b.Text = text;
            b.Visibility = ViewStates.Visible;
            b.DefaultClick = (s, e) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs());
                Dismiss();
            };
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context context;
            private readonly List<Action<AlertDialog>> steps = new List<Action<AlertDialog>>();
            public Builder(Context context) { this.context = context; }

            private Builder Step(Action<AlertDialog> step)
            {
                steps.Add(step);
                return this;
            }

            public Builder SetTitle(string title) => Step(d => d.SetTitle(title));
            public Builder SetTitle(Java.Lang.ICharSequence title) => Step(d => d.SetTitle(title));
            public Builder SetMessage(string message) => Step(d => d.SetMessage(message));
            public Builder SetMessage(Java.Lang.ICharSequence message) => Step(d => d.SetMessage(message));
            public Builder SetCancelable(bool cancelable) => Step(d => d.SetCancelable(cancelable));
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(d => d.SetButton(-1, text, handler));
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(d => d.SetButton(-2, text, handler));

            public AlertDialog Create()
            {
                var d = new AlertDialog(context);
                foreach (var s in steps) s(d);
                return d;
            }

            public AlertDialog Show()
            {
                var d = Create();
                d.Show();
                return d;
            }
        }
    }

    public enum ProgressDialogStyle { Spinner = 0 }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public bool Indeterminate { get; set; }
        /// <summary>
        /// The style is ignored and Indeterminate is only stored, so this dialog shows just its
        /// title and message, while Android draws a spinner or a horizontal progress bar.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style) { }

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var d = new ProgressDialog(context) { Indeterminate = indeterminate };
            d.SetTitle(title);
            d.SetMessage(message);
            d.Show();
            return d;
        }
    }

    public class SearchableInfo : Java.Lang.Object
    {
        internal string SuggestAuthority, SuggestPath, Hint;
        internal int SuggestThreshold;
        internal Type SearchActivity;
    }

    // Search configuration of an activity: its android.app.searchable meta-data names a Resources/xml file.
    public class SearchManager : Java.Lang.Object
    {
        public const string SuggestColumnText1 = "suggest_text_1";
        public const string SuggestColumnIntentData = "suggest_intent_data";
        public const string SuggestUriPathQuery = "search_suggest_query";
        public const string Query = "query";

        public SearchableInfo GetSearchableInfo(ComponentName componentName)
        {
            var meta = componentName?.Type.GetCustomAttributes<MetaDataAttribute>().FirstOrDefault(m => m.Name == "android.app.searchable");
            if (meta == null) return null;
            var a = new XmlAttrs(AppRes.Xml("xml", meta.Resource.Substring(meta.Resource.IndexOf('/') + 1)).Root);
            return new SearchableInfo
            {
                SuggestAuthority = a.Android("searchSuggestAuthority"),
                SuggestPath = a.Android("searchSuggestPath"),
                SuggestThreshold = int.TryParse(a.Android("searchSuggestThreshold"), out var t) ? t : 0,
                Hint = AppRes.Text(a.Android("hint")),
                SearchActivity = componentName.Type
            };
        }
    }
}

namespace Android.Host
{
    using Android.App;

    // The task's activities, bottom to top. Starting one pauses the top, creates, starts and resumes the new
    // one, then stops the old; finishing the top resumes the one below (restarting it if stopped) and then
    // stops and destroys the finished one. Both happen as the next message on the UI thread, as on a device.
    internal static class ActivityStack
    {
        public static readonly List<Activity> Stack = new List<Activity>();
        public static Activity Top => Stack.LastOrDefault(a => a.State != Activity.Life.Destroyed);
        public static bool Exited;

        public static void Start(Intent intent) => Looper.Main.Post(() => Launch(intent));

        public static void Launch(Intent intent)
        {
            var type = intent.Component;
            var attr = type.GetCustomAttribute<ActivityAttribute>();
            var top = Top;
            if (top != null && top.GetType() == type && attr?.LaunchMode == LaunchMode.SingleTop && !top.IsFinishing)
            {
                top.DoNewIntent(intent);
                return;
            }
            if (top != null && top.State == Activity.Life.Resumed) top.DoPause();
            var a = (Activity)Activator.CreateInstance(type, true);
            a.Intent = intent;
            // An activity without a Label takes its class name as its title here, while Android
            // falls back to the application's label.
            a.Title = AppRes.Text(attr?.Label) ?? type.Name;
            Stack.Add(a);
            a.DoCreate();
            if (Stack.Contains(a) && !a.IsFinishing)
            {
                a.DoStart();
                a.DoResume();
            }
            if (top != null && top.State == Activity.Life.Paused) top.DoStop();
        }

        public static void Finish(Activity a) => Looper.Main.Post(() => Remove(a));

        private static void Remove(Activity a)
        {
            if (!Stack.Contains(a)) return;
            var wasTop = a == Top;
            if (a.State == Activity.Life.Resumed) a.DoPause();
            Stack.Remove(a);
            if (wasTop && Top != null && Top.State != Activity.Life.Resumed) Top.DoResume();
            // An activity that called Finish during OnCreate is still Created here, so it gets
            // OnStop before OnDestroy, while Android calls only onDestroy in that case.
            if (a.State == Activity.Life.Paused || a.State == Activity.Life.Started || a.State == Activity.Life.Created) a.DoStop();
            a.DoDestroy();
            if (Stack.Count == 0) Exited = true;
        }
    }
}
