// Stand-in for the Android runtime underneath Mono.Android: the main (UI) thread with its message queue
// and SynchronizationContext, the work the platform does off that thread, and the app's compiled
// resources (Resource designer class, embedded Resources/ files, values).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Host
{
    // The UI thread: one dedicated thread running posted actions in order; awaits made on it come back to it.
    internal sealed class Looper : SynchronizationContext
    {
        public static Looper Main;
        private readonly object gate = new object();
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly Thread thread;
        private volatile bool busy, stopped;
        public Exception Crash;

        public Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public void Quit()
        {
            lock (gate)
            {
                stopped = true;
                queue.Clear();
                Monitor.PulseAll(gate);
            }
        }

        public bool IsCurrent => Thread.CurrentThread == thread;
        public bool Stopped => stopped;

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });
        public override SynchronizationContext CreateCopy() => this;

        public void Post(Action action)
        {
            lock (gate)
            {
                if (stopped) return;
                queue.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        // Runs f on the UI thread and waits for it (30 s at most, then it is an ANR); an exception from app code
        // goes the way an uncaught one does.
        public T Invoke<T>(Func<T> f)
        {
            if (IsCurrent) return Guard(f);
            var done = new ManualResetEventSlim();
            T result = default(T);
            Post(() => { try { result = Guard(f); } finally { done.Set(); } });
            var waited = Stopwatch.StartNew();
            while (!done.Wait(50) && !stopped)
                if (waited.ElapsedMilliseconds > 30000) throw new TimeoutException("Application Not Responding: the UI thread has been busy for 30 s");
            return result;
        }

        private T Guard<T>(Func<T> f)
        {
            try
            {
                return f();
            }
            catch (Exception e)
            {
                Uncaught(e);
                return default(T);
            }
        }

        private void Uncaught(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            if (AndroidEnvironment.Raise(e))
            {
                Device.Log("uncaught exception, handled by the app: " + e.GetType().FullName + ": " + e.Message);
                return;
            }
            Crash = e;
            Device.Log("FATAL EXCEPTION: main\n" + e);
            lock (gate)
            {
                stopped = true;
                queue.Clear();
            }
        }

        // Nothing to run and nothing running.
        public bool Quiet
        {
            get
            {
                lock (gate)
                    return stopped || (queue.Count == 0 && !busy);
            }
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action next;
                lock (gate)
                {
                    while (true)
                    {
                        if (stopped) return;
                        if (queue.Count > 0) break;
                        Monitor.Wait(gate);
                    }
                    next = queue.Dequeue();
                    busy = true;
                }
                try
                {
                    next();
                }
                catch (Exception e)
                {
                    Uncaught(e);
                }
                finally
                {
                    busy = false;
                }
            }
        }
    }

    // Work the platform or the app's libraries do off the UI thread, counted so the host can tell when it is idle.
    internal static class Work
    {
        private static int background, http;
        private static ActivityListener listener;

        public static int Pending => Volatile.Read(ref background) + Volatile.Read(ref http);

        // Every HttpClient request in the process (the app's RestClientHelper has its own static client) is
        // counted from the start to the end of its System.Net.Http activity.
        public static void TrackHttp()
        {
            if (listener != null) return;
            listener = new ActivityListener
            {
                ShouldListenTo = s => s.Name == "System.Net.Http",
                Sample = (ref ActivityCreationOptions<ActivityContext> o) => ActivitySamplingResult.AllData,
                ActivityStarted = a => Interlocked.Increment(ref http),
                ActivityStopped = a => Interlocked.Decrement(ref http)
            };
            ActivitySource.AddActivityListener(listener);
        }

        // Runs on a pool thread; an exception ends up on the UI thread as an uncaught one.
        public static void Background(Action action)
        {
            Interlocked.Increment(ref background);
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    var info = ExceptionDispatchInfo.Capture(e);
                    Looper.Main.Post(() => info.Throw());
                }
                finally
                {
                    Interlocked.Decrement(ref background);
                }
            });
        }

        public static void OnUi(Action action)
        {
            if (Looper.Main.IsCurrent) action();
            else Looper.Main.Post(action);
        }
    }

    // The app's compiled resources: ids from its Resource class, files embedded as "Resources/<folder>/<file>".
    internal static class AppRes
    {
        public static Assembly App;
        private static readonly Dictionary<int, KeyValuePair<string, string>> byId = new Dictionary<int, KeyValuePair<string, string>>();
        private static readonly Dictionary<string, int> byName = new Dictionary<string, int>();
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private static Dictionary<string, string> files = new Dictionary<string, string>();

        // As Xamarin does: the assembly marked with ResourceDesignerAttribute(IsApplication) names the class.
        public static void Init(Assembly app)
        {
            var candidates = new[] { app }.Concat(AppDomain.CurrentDomain.GetAssemblies());
            App = candidates.FirstOrDefault(a => a.GetCustomAttribute<ResourceDesignerAttribute>()?.IsApplication == true) ?? app;
            var designer = App.GetCustomAttribute<ResourceDesignerAttribute>();
            var resource = designer == null ? null : App.GetType(designer.FullName);
            if (resource != null)
                foreach (var kind in resource.GetNestedTypes())
                    foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        Add(kind.Name, f.Name, (int)f.GetValue(null));
            foreach (var f in typeof(Android.Resource.Id).GetFields())
                Add("android:id", f.Name.ToLowerInvariant(), (int)f.GetValue(null));
            files = App.GetManifestResourceNames().GroupBy(n => n.ToLowerInvariant()).ToDictionary(g => g.Key, g => g.First());
            foreach (var name in files.Keys.Where(n => n.StartsWith("resources/values/") && n.EndsWith(".xml")))
                foreach (var e in Load(files[name]).Root.Elements())
                    if (e.Attribute("name") != null)
                        values[e.Name.LocalName + "/" + (string)e.Attribute("name")] = e.Value;
            Android.Support.Design.Resource.Id.snackbar_text = Id("Id", "snackbar_text", 0x7f0bff00);
        }

        private static void Add(string kind, string name, int id)
        {
            byName[kind + "/" + name] = id;
            if (!byId.ContainsKey(id)) byId[id] = new KeyValuePair<string, string>(kind, name);
        }

        public static int Id(string kind, string name, int missing = 0) =>
            byName.TryGetValue(kind + "/" + name, out var id) ? id : missing;

        public static string Kind(int id) => byId.TryGetValue(id, out var e) ? e.Key : null;
        public static string Name(int id) => byId.TryGetValue(id, out var e) ? e.Value : null;

        // How the screen names a view id: the Resource.Id name, "android:id/x", or #n for a generated one.
        public static string IdName(int id)
        {
            if (id <= 0) return null;
            if (byId.TryGetValue(id, out var e)) return e.Key == "android:id" ? "android:id/" + e.Value : e.Value;
            return "#" + id;
        }

        // "@+id/x", "@id/x", "@android:id/x" -> id value (new ids that the designer lacks are given one).
        public static int ParseId(string value)
        {
            var name = value.Substring(value.IndexOf('/') + 1);
            if (value.StartsWith("@android:")) return Id("android:id", name.ToLowerInvariant(), -1);
            var id = Id("Id", name);
            if (id == 0)
            {
                id = 0x7f0c0000 + byName.Count;
                Add("Id", name, id);
            }
            return id;
        }

        // "@kind/name" -> that resource's id.
        public static int Ref(string value)
        {
            if (value == null || !value.StartsWith("@")) return 0;
            var slash = value.IndexOf('/');
            var kind = value.Substring(1, slash - 1).TrimStart('+');
            return Id(char.ToUpperInvariant(kind[0]) + kind.Substring(1), value.Substring(slash + 1));
        }

        public static string Value(string kind, string name) => values.TryGetValue(kind + "/" + name, out var v) ? v : null;

        // An attribute's text: "@string/x" is looked up, anything else is a literal (Android escapes undone).
        public static string Text(string raw)
        {
            if (raw == null) return null;
            if (raw.StartsWith("@string/")) raw = Value("string", raw.Substring(8)) ?? raw;
            if (raw.Length > 1 && raw[0] == '"' && raw[raw.Length - 1] == '"') raw = raw.Substring(1, raw.Length - 2);
            return raw.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
        }

        public static string String(int id) =>
            Kind(id) == "String" ? Text(Value("string", Name(id))) : throw new Exception("Resources$NotFoundException: String resource ID #0x" + id.ToString("x"));

        public static Android.Graphics.Color Color(int id)
        {
            var v = Kind(id) == "Color" ? Value("color", Name(id)) : null;
            if (v == null) throw new Exception("Resources$NotFoundException: Resource ID #0x" + id.ToString("x"));
            while (v.StartsWith("@color/")) v = Value("color", v.Substring(7));
            return Android.Graphics.Color.ParseColor(v.Trim());
        }

        // Resources/<folder>/<name>.xml as embedded in the app.
        public static XDocument Xml(string folder, string name)
        {
            var key = ("resources/" + folder + "/" + name + ".xml").ToLowerInvariant();
            if (name == null || !files.TryGetValue(key, out var real))
                throw new Exception("Resources$NotFoundException: " + folder + "/" + name);
            return Load(real);
        }

        private static XDocument Load(string logicalName)
        {
            using (var s = App.GetManifestResourceStream(logicalName))
                return XDocument.Load(s, LoadOptions.SetLineInfo);
        }

        public static string DataDir
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("ACCELERATE_DATA_DIR") ?? Directory.GetCurrentDirectory();
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    // Attributes of one layout or menu element; local names, with the android: namespace told apart.
    internal sealed class XmlAttrs : Java.Lang.Object, Android.Util.IAttributeSet
    {
        private const string AndroidNs = "http://schemas.android.com/apk/res/android";
        private readonly XElement element;
        public XmlAttrs(XElement element) { this.element = element; }

        public string Android(string name) => (string)element.Attribute(XName.Get(name, AndroidNs));

        public string App(string name) =>
            (string)element.Attributes().FirstOrDefault(a => a.Name.LocalName == name && a.Name.NamespaceName != AndroidNs);

        public string Any(string name) => App(name) ?? Android(name);
    }

    // What shows above the activities: dialogs, popups, snackbars and toasts; one snackbar and one toast at a time.
    internal interface IOverlay
    {
        Android.App.Activity Owner { get; }
        string Kind { get; }
        Android.Views.View Root { get; }
    }

    internal static class Overlays
    {
        public static readonly List<IOverlay> Shown = new List<IOverlay>();

        public static void Show(IOverlay o)
        {
            if (o.Kind == "snackbar" || o.Kind == "toast") Shown.RemoveAll(x => x.Kind == o.Kind);
            Shown.Remove(o);
            Shown.Add(o);
            o.Root.RootShown = () => Shown.Contains(o);
            o.Root.DispatchAttach();
        }

        public static void Hide(IOverlay o) => Shown.Remove(o);

        public static void ActivityGone(Android.App.Activity a) => Shown.RemoveAll(o => o.Owner == a);
    }
}
