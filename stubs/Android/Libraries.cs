// Stand-in for the Android-only libraries the app uses: JimBobBennett.MvvmLight(.AppCompat) (activity base with
// CurrentActivity, navigation service), MVVM Light's Android part (GalaSoft.MvvmLight.Helpers bindings,
// GalaSoft.MvvmLight.Views.DialogService), Square.OkHttp and Square.Picasso (image loads through the
// interceptors), Refractored.Controls.CircleImageView, HockeyApp (traces in the data folder; sending prints
// what would be sent and to whom), Xam.Plugin.Connectivity (the device's network, switched by the host) and
// ADAL's Android part (PlatformParameters(Activity), AuthenticationAgentContinuationHelper).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Util;
using Android.Widget;
using GalaSoft.MvvmLight.Views;
using JimBobBennett.MvvmLight.AppCompat;

namespace JimBobBennett.MvvmLight
{
    public abstract class ActivityBase : Activity
    {
    }
}

namespace JimBobBennett.MvvmLight.AppCompat
{
    public abstract class AppCompatActivityBase : Android.Support.V7.App.AppCompatActivity
    {
        public static AppCompatActivityBase CurrentActivity { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            CurrentActivity = this;
            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            CurrentActivity = this;
            base.OnResume();
        }
    }

    // NavigateTo starts the activity configured for the key from the current one; its parameter travels as
    // an id in the intent and is handed out once by GetAndRemoveParameter. GoBack finishes the current activity.
    public class AppCompatNavigationService : INavigationService
    {
        private const string ParameterKey = "ParameterKey";
        private readonly Dictionary<string, Type> pages = new Dictionary<string, Type>();
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public string CurrentPageKey => pages.FirstOrDefault(p => p.Value == AppCompatActivityBase.CurrentActivity?.GetType()).Key;

        public void Configure(string key, Type activityType) => pages[key] = activityType;

        public void GoBack() => AppCompatActivityBase.CurrentActivity?.Finish();

        public void NavigateTo(string pageKey) => NavigateTo(pageKey, null);

        public void NavigateTo(string pageKey, object parameter)
        {
            if (!pages.TryGetValue(pageKey, out var type)) throw new ArgumentException("No such page: " + pageKey, nameof(pageKey));
            var from = AppCompatActivityBase.CurrentActivity;
            var intent = new Intent(from, type);
            if (parameter != null)
            {
                var id = Guid.NewGuid().ToString();
                lock (parameters) parameters[id] = parameter;
                intent.PutExtra(ParameterKey, id);
            }
            from.StartActivity(intent);
        }

        public object GetAndRemoveParameter(Intent intent)
        {
            var id = intent?.GetStringExtra(ParameterKey);
            lock (parameters)
            {
                if (id == null || !parameters.TryGetValue(id, out var value)) return null;
                parameters.Remove(id);
                return value;
            }
        }
    }
}

namespace GalaSoft.MvvmLight.Helpers
{
    public enum BindingMode { Default = 0, OneTime = 1, OneWay = 2, TwoWay = 3 }

    public abstract class Binding
    {
        public abstract void Detach();
    }

    // Source property -> target property on each PropertyChanged (on the UI thread); TwoWay also writes a
    // TextView's Text back to the source as it changes.
    public class Binding<TSource, TTarget> : Binding
    {
        private readonly object source, target;
        private readonly PropertyInfo sourceProperty, targetProperty;
        private PropertyChangedEventHandler onSource;
        private EventHandler<Android.Text.TextChangedEventArgs> onText;
        private bool pushing;

        internal Binding(Expression<Func<TSource>> sourceExpression, Expression<Func<TTarget>> targetExpression, BindingMode mode)
        {
            (source, sourceProperty) = Resolve(sourceExpression.Body);
            (target, targetProperty) = Resolve(targetExpression.Body);
            Push();
            if (mode != BindingMode.OneTime && source is INotifyPropertyChanged notifying)
            {
                onSource = (s, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == sourceProperty.Name) Work.OnUi(Push);
                };
                notifying.PropertyChanged += onSource;
            }
            // Only a TextView's Text is written back here, unlike MVVM Light, which can also
            // update the source from other controls' events, such as a CheckBox's checked change.
            if (mode == BindingMode.TwoWay && target is TextView text && targetProperty.Name == nameof(TextView.Text))
            {
                onText = (s, e) => Pull();
                text.TextChanged += onText;
            }
        }

        private void Push()
        {
            pushing = true;
            try
            {
                var value = sourceProperty.GetValue(source);
                targetProperty.SetValue(target, targetProperty.PropertyType == typeof(string) ? value?.ToString() : value);
            }
            finally
            {
                pushing = false;
            }
        }

        private void Pull()
        {
            if (pushing) return;
            var value = targetProperty.GetValue(target);
            sourceProperty.SetValue(source, sourceProperty.PropertyType == typeof(string) ? value?.ToString() : Convert.ChangeType(value, sourceProperty.PropertyType));
        }

        public override void Detach()
        {
            if (onSource != null) ((INotifyPropertyChanged)source).PropertyChanged -= onSource;
            if (onText != null) ((TextView)target).TextChanged -= onText;
            onSource = null;
            onText = null;
        }

        private static (object, PropertyInfo) Resolve(Expression body)
        {
            if (body is UnaryExpression unary) body = unary.Operand;
            var member = (MemberExpression)body;
            // The owner is evaluated once, so for a path like () => Vm.Item.Name the binding stays
            // on the Item found now, unlike MVVM Light, which follows each level of the path and
            // moves to a new Item when it changes.
            var owner = member.Expression == null ? null : Expression.Lambda(member.Expression).Compile().DynamicInvoke();
            return (owner, (PropertyInfo)member.Member);
        }
    }

    public static class ExtensionsAndroid
    {
        public static Binding<TSource, TTarget> SetBinding<TSource, TTarget>(this object target, Expression<Func<TSource>> sourcePropertyExpression,
            Expression<Func<TTarget>> targetPropertyExpression, BindingMode mode = BindingMode.Default) =>
            new Binding<TSource, TTarget>(sourcePropertyExpression, targetPropertyExpression, mode);
    }
}

namespace GalaSoft.MvvmLight.Views
{
    // Alert dialogs on the current activity; each task ends when a button is pressed.
    public class DialogService : IDialogService
    {
        public Task ShowError(string message, string title, string buttonText, Action afterHideCallback) =>
            Show(message, title, buttonText ?? "OK", null, b => afterHideCallback?.Invoke());

        public Task ShowError(Exception error, string title, string buttonText, Action afterHideCallback) =>
            ShowError(error?.Message, title, buttonText, afterHideCallback);

        public Task ShowMessage(string message, string title) => Show(message, title, "OK", null, null);

        public Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback) =>
            Show(message, title, buttonText ?? "OK", null, b => afterHideCallback?.Invoke());

        public Task<bool> ShowMessage(string message, string title, string buttonConfirmText, string buttonCancelText, Action<bool> afterHideCallback) =>
            Show(message, title, buttonConfirmText ?? "OK", buttonCancelText ?? "Cancel", afterHideCallback);

        public Task ShowMessageBox(string message, string title) => ShowMessage(message, title);

        private static Task<bool> Show(string message, string title, string confirm, string cancel, Action<bool> afterHide)
        {
            var result = new TaskCompletionSource<bool>();
            Work.OnUi(() =>
            {
                var builder = new AlertDialog.Builder(AppCompatActivityBase.CurrentActivity).SetTitle(title).SetMessage(message).SetCancelable(false)
                    .SetPositiveButton(confirm, (s, e) => { afterHide?.Invoke(true); result.TrySetResult(true); });
                if (cancel != null) builder.SetNegativeButton(cancel, (s, e) => { afterHide?.Invoke(false); result.TrySetResult(false); });
                builder.Show();
            });
            return result.Task;
        }
    }
}

namespace Square.OkHttp
{
    public interface IInterceptor : Java.Lang.IJavaObject
    {
        Response Intercept(IInterceptorChain p0);
    }

    public interface IInterceptorChain : Java.Lang.IJavaObject
    {
        Request Request();
        Response Proceed(Request request);
    }

    public class OkHttpClient : Java.Lang.Object
    {
        private static readonly HttpClient http = new HttpClient();
        private readonly List<IInterceptor> interceptors = new List<IInterceptor>();

        public IList<IInterceptor> Interceptors() => interceptors;

        // The request goes through every interceptor, then out over HTTP.
        internal Response Execute(Request request) => new Chain(this, 0, request).Proceed(request);

        private sealed class Chain : Java.Lang.Object, IInterceptorChain
        {
            private readonly OkHttpClient client;
            private readonly int index;
            private readonly Request request;
            public Chain(OkHttpClient client, int index, Request request) { this.client = client; this.index = index; this.request = request; }

            public Request Request() => request;

            public Response Proceed(Request next)
            {
                if (index < client.interceptors.Count) return client.interceptors[index].Intercept(new Chain(client, index + 1, next));
                // Every request is sent as a GET with no body, unlike OkHttp, which uses the
                // request's own method and body.
                using (var message = new HttpRequestMessage(HttpMethod.Get, next.Url))
                {
                    foreach (var h in next.Headers) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    try
                    {
                        using (var response = http.SendAsync(message).GetAwaiter().GetResult())
                            return new Response((int)response.StatusCode, response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
                    }
                    catch (HttpRequestException e)
                    {
                        // A network failure comes back as a response with code 0 and a Failure
                        // message, unlike OkHttp, which throws an IOException from the call.
                        return new Response(0, null) { Failure = e.Message };
                    }
                }
            }
        }
    }

    public sealed class Request : Java.Lang.Object
    {
        internal readonly string Url;
        internal readonly List<KeyValuePair<string, string>> Headers;
        internal Request(string url, IEnumerable<KeyValuePair<string, string>> headers) { Url = url; Headers = headers.ToList(); }

        public Builder NewBuilder() => new Builder(this);

        public sealed class Builder : Java.Lang.Object
        {
            private readonly string url;
            private readonly List<KeyValuePair<string, string>> headers;
            internal Builder(Request from) { url = from.Url; headers = from.Headers.ToList(); }

            public Builder AddHeader(string name, string value)
            {
                headers.Add(new KeyValuePair<string, string>(name, value));
                return this;
            }

            public Request Build() => new Request(url, headers);
        }
    }

    public sealed class Response : Java.Lang.Object
    {
        internal readonly int Code;
        internal readonly byte[] Body;
        internal string Failure;
        internal Response(int code, byte[] body) { Code = code; Body = body; }
    }
}

namespace Square.Picasso
{
    using Square.OkHttp;

    public class OkHttpDownloader : Java.Lang.Object
    {
        internal readonly OkHttpClient Client;
        public OkHttpDownloader(OkHttpClient client) { Client = client; }
    }

    public class Picasso : Java.Lang.Object
    {
        internal readonly OkHttpDownloader Loader;
        private bool shutDown;
        private Picasso(OkHttpDownloader loader) { Loader = loader; }

        public RequestCreator Load(string path) => shutDown ? throw new InvalidOperationException("Picasso instance already shut down.") : new RequestCreator(this, path);

        // Takes no more requests; its loads run on the shared background work, so nothing else is held.
        public void Shutdown() => shutDown = true;

        public class Builder : Java.Lang.Object
        {
            private OkHttpDownloader loader;
            public Builder(Context context) { }

            public Builder Downloader(OkHttpDownloader downloader)
            {
                loader = downloader;
                return this;
            }

            public Picasso Build() => new Picasso(loader ?? new OkHttpDownloader(new OkHttpClient()));
        }
    }

    // Loads off the UI thread; a loaded image shows in the view as its URL and size.
    public class RequestCreator : Java.Lang.Object
    {
        private readonly Picasso picasso;
        private readonly string url;
        internal RequestCreator(Picasso picasso, string url) { this.picasso = picasso; this.url = url; }

        /// <summary>
        /// Nothing is cached, so each call downloads again, unlike Picasso, whose memory cache
        /// serves a URL already loaded without a new request.
        /// </summary>
        public void Into(ImageView target) => Work.Background(() =>
        {
            var response = picasso.Loader.Client.Execute(new Request(url, Enumerable.Empty<KeyValuePair<string, string>>()));
            if (response.Code >= 200 && response.Code < 300)
                Looper.Main.Post(() => target.SetImageDrawable(new Android.Graphics.Drawables.Drawable { Name = url + " (" + response.Body.Length + " bytes)" }));
            else
                Device.Log("Picasso: " + url + " failed: " + (response.Failure ?? "HTTP " + response.Code));
        });
    }
}

namespace Refractored.Controls
{
    public class CircleImageView : ImageView
    {
        /// <summary>
        /// Draws the image as a plain ImageView, unlike the library's view, which crops it to a
        /// circle and can draw a border around it.
        /// </summary>
        public CircleImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace HockeyApp
{
    public abstract class CrashManagerListener : Java.Lang.Object
    {
        public virtual string Contact => null;
        public virtual bool ShouldAutoUploadCrashes() => false;
    }

    // Traces are files in <data folder>/hockeyapp; Execute "sends" the pending ones when the listener allows it.
    public static class CrashManager
    {
        private static string appIdentifier;
        internal static string Folder => Path.Combine(AppRes.DataDir, "hockeyapp");

        // Registers, then sends the pending traces, as Initialize followed by Execute.
        public static void Register(Context context, string appId, CrashManagerListener listener)
        {
            Initialize(context, appId, listener);
            Execute(context, listener);
        }

        public static void Initialize(Context context, string appId, CrashManagerListener listener) => appIdentifier = appId;

        public static void Execute(Context context, CrashManagerListener listener)
        {
            // When the listener does not allow auto upload, the traces stay and nothing is shown,
            // unlike HockeyApp, which asks the user in a dialog whether to send them.
            if (!Directory.Exists(Folder) || listener?.ShouldAutoUploadCrashes() != true) return;
            foreach (var file in Directory.GetFiles(Folder, "*.stacktrace").OrderBy(f => f))
            {
                var trace = File.ReadAllLines(file);
                // The text after the first blank line is the start of the exception's text, since
                // TraceWriter writes two header lines and then a blank one.
                Device.Log("HockeyApp: sending crash report " + Path.GetFileName(file) + " to app " + appIdentifier +
                    ", contact " + (listener.Contact ?? "(none)") + ": " + trace.SkipWhile(l => l.Length > 0).Skip(1).FirstOrDefault());
                File.Delete(file);
            }
        }
    }

    public static class TraceWriter
    {
        public static void Initialize(CrashManagerListener listener) { }

        public static void WriteTrace(object exception)
        {
            Directory.CreateDirectory(CrashManager.Folder);
            var now = DateTime.UtcNow;
            File.WriteAllText(Path.Combine(CrashManager.Folder, now.Ticks + ".stacktrace"),
                "Package: " + AppRes.App?.GetName().Name + "\nDate: " + now.ToString("o") + "\n\n" + exception);
        }
    }

    public static class UpdateManager
    {
        /// <summary>
        /// Checks for no update, unlike HockeyApp, which looks for a newer build of the app and
        /// offers it in a dialog.
        /// </summary>
        public static void Register(Activity activity, string appIdentifier) { }
    }

    public static class Tracking
    {
        /// <summary>
        /// Records no usage time, unlike HockeyApp's Tracking, which counts the time between
        /// StartUsage and StopUsage.
        /// </summary>
        public static void StartUsage(Activity activity) { }
        public static void StopUsage(Activity activity) { }
    }
}

namespace Plugin.Connectivity.Abstractions
{
    /// <summary>
    /// Carries no IsConnected value, unlike the plugin's event arguments, so a handler must read
    /// CrossConnectivity.Current.IsConnected.
    /// </summary>
    public class ConnectivityChangedEventArgs : EventArgs
    {
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public interface IConnectivity
    {
        bool IsConnected { get; }
        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    using Plugin.Connectivity.Abstractions;

    public static class CrossConnectivity
    {
        public static IConnectivity Current => DeviceConnectivity.Instance;
    }

    // Reads the device's network state, which the host switches; a change is raised on the UI thread.
    internal sealed class DeviceConnectivity : IConnectivity
    {
        public static readonly DeviceConnectivity Instance = new DeviceConnectivity();
        public bool IsConnected => Device.NetworkConnected;
        public event ConnectivityChangedEventHandler ConnectivityChanged;
        internal void Changed() => ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs());
    }
}

namespace Microsoft.IdentityModel.Clients.ActiveDirectory
{
    public class PlatformParameters : IPlatformParameters
    {
        public PlatformParameters(Activity callerActivity) { }
    }

    public static class AuthenticationAgentContinuationHelper
    {
        /// <summary>
        /// Completes nothing, unlike ADAL, where this call hands the authentication activity's
        /// result back to the pending token request.
        /// </summary>
        public static void SetAuthenticationAgentContinuationEventArgs(int requestCode, Result resultCode, Intent data) { }
    }
}
