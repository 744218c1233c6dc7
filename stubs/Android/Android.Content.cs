// Stand-in for Mono.Android's Android.Content (Context, Intent, ComponentName, ContentProvider),
// Android.Content.Res (Resources from the app's Resources/values, TypedArray) and Android.Content.PM enums.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.Res;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;
using Android.Views.InputMethods;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string SearchService = "search";

        public Resources Resources => Resources.Instance;

        public string GetString(int resId) => AppRes.String(resId);

        /// <summary>
        /// Only the input method and search names give a manager here, and every other name gives
        /// null, where Android returns the matching system service.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) =>
            name == InputMethodService ? new InputMethodManager() : name == SearchService ? (Java.Lang.Object)new SearchManager() : null;

        /// <summary>
        /// defStyleAttr and defStyleRes are ignored here, so no theme or default style fills in
        /// values; Android applies both.
        /// </summary>
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) =>
            new TypedArray(set as XmlAttrs, attrs);

        public virtual void StartActivity(Intent intent) => ActivityStack.Start(intent);
    }

    public class ContextWrapper : Context
    {
        /// <summary>
        /// Returns this wrapper itself, where Android returns the context it wraps.
        /// </summary>
        public Context BaseContext => this;
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionSearch = "android.intent.action.SEARCH";
        private readonly Dictionary<string, string> extras = new Dictionary<string, string>();
        internal Type Component;

        public Intent(Context packageContext, Type type) { Component = type; }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => extras.TryGetValue(name, out var v) ? v : null;
    }

    public class ComponentName : Java.Lang.Object
    {
        internal readonly Type Type;
        public ComponentName(Context pkg, Type cls) { Type = cls; }
    }

    public class ContentValues : Java.Lang.Object
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentProviderAttribute : Attribute
    {
        public ContentProviderAttribute(string[] authorities) { Authorities = authorities; }
        public string[] Authorities { get; }
        public bool Exported { get; set; }
    }

    public abstract class ContentProvider : Java.Lang.Object
    {
        public abstract bool OnCreate();
        public abstract string GetType(Android.Net.Uri uri);
        public abstract ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder);
        public abstract int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs);
        public abstract Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values);
        public abstract int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs);
    }

    public enum DialogButtonType { Positive = -1, Negative = -2 }

    public class DialogClickEventArgs : EventArgs
    {
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public string GetText(int id) => AppRes.String(id);
        public Color GetColor(int id) => AppRes.Color(id);

        public Drawable GetDrawable(int id) =>
            AppRes.Name(id) != null ? new Drawable { Name = AppRes.Name(id) } : throw new Exception("Resources$NotFoundException: Resource ID #0x" + id.ToString("x"));
    }

    // Styled attributes of a layout element: index i is the attribute Resource.Styleable.X[i] names.
    public class TypedArray : Java.Lang.Object
    {
        private readonly XmlAttrs attrs;
        private readonly int[] ids;
        internal TypedArray(XmlAttrs attrs, int[] ids) { this.attrs = attrs; this.ids = ids; }

        public string GetString(int index) => attrs == null ? null : AppRes.Text(attrs.Any(AppRes.Name(ids[index])));
        public void Recycle() { }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }

    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }

    public enum LaunchMode { SingleTop = 1 }
}
