// Stand-in for the smaller Mono.Android namespaces the app uses: Android.Resource (framework ids),
// Android.OS, Android.Graphics(.Drawables), Android.Text(.Style), Android.Util, Android.Net, Android.Database,
// Android.Provider and Android.Speech. A drawable is its resource name; a colour, as nothing is drawn, is
// only checked to be one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;

namespace Android
{
    public partial class Resource
    {
        public class Id
        {
            public const int Content = 16908290, Home = 16908332,
                Message = 16908299, Text1 = 16908308, Title = 16908310, Button1 = 16908313,
                Button2 = 16908314, Button3 = 16908315;
        }

        public class Animation
        {
            public const int FadeIn = 17432576;
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        public void PutString(string key, string value) => strings[key] = value;
        public string GetString(string key) => strings.TryGetValue(key, out var v) ? v : null;
    }

    public interface IBinder : Java.Lang.IJavaObject
    {
    }

    internal sealed class Binder : Java.Lang.Object, IBinder
    {
        public static readonly Binder Token = new Binder();
    }
}

namespace Android.Graphics
{
    public enum TypefaceStyle { Bold = 1 }

    public class Typeface : Java.Lang.Object
    {
    }

    // Nothing is drawn, so a colour carries no value; ParseColor still refuses what is not a hex colour.
    public struct Color
    {
        public static Color Black => default;
        public static Color White => default;
        public static Color Orange => default;
        public static Color Yellow => default;
        public static Color LightGreen => default;

        public static Color ParseColor(string s)
        {
            // Here any run of hex digits passes, with or without '#', and a colour name such as
            // "red" throws; Android takes only six or eight digits after '#' and also accepts a
            // set of colour names.
            uint.Parse(s.TrimStart('#'), NumberStyles.HexNumber);
            return default;
        }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Object
        {
            public static readonly Mode SrcAtop = new Mode();
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal string Name;
        /// <summary>
        /// Has no effect here; on Android it tints the drawable.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
    }

    public class LayerDrawable : Drawable
    {
        private readonly Drawable[] layers;
        public LayerDrawable(params Drawable[] layers) { this.layers = layers; }
        public Drawable GetDrawable(int index) => layers[index];
    }
}

namespace Android.Text
{
    public enum InputTypes { Null = 0 }

    public enum SpanTypes { ExclusiveExclusive = 33 }

    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public interface ISpannable : ISpanned
    {
    }

    public class TextChangedEventArgs : EventArgs
    {
    }

    public abstract class SpannedBase : Java.Lang.Object, ISpannable
    {
        internal string Value;
        internal SpannedBase(string value) { Value = value ?? ""; }
        public int Length() => Value.Length;
        public override string ToString() => Value;
    }

    // Markup becomes plain text: white space collapses, <br> and paragraphs break lines, bold is its text.
    public static class Html
    {
        public static ISpanned FromHtml(string source)
        {
            var s = Regex.Replace(source ?? "", @"\s+", " ");
            s = Regex.Replace(s, @"<br\s*/?>|</p>|</div>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, "<[^>]*>", "");
            return new SpannableStringBuilder(WebUtility.HtmlDecode(s));
        }
    }

    public class SpannableStringBuilder : SpannedBase
    {
        private readonly List<object> spans = new List<object>();
        public SpannableStringBuilder() : base("") { }
        public SpannableStringBuilder(string text) : base(text) { }

        public SpannableStringBuilder Append(string text)
        {
            Value += text;
            return this;
        }

        /// <summary>
        /// After the range check only the span object is kept and its start, end and flags are
        /// dropped, unlike Android, which stores them so spans can be queried later.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            if (start < 0 || end > Value.Length || start > end)
                throw new IndexOutOfRangeException("setSpan (" + start + " ... " + end + ") ends beyond length " + Value.Length);
            spans.Add(what);
        }
    }
}

namespace Android.Text.Style
{
    public class StyleSpan : Java.Lang.Object
    {
        public StyleSpan(Android.Graphics.TypefaceStyle style) { }
    }

    public class ImageSpan : Java.Lang.Object
    {
        public ImageSpan(Context context, int resourceId) { }
    }
}

namespace Android.Util
{
    public interface IAttributeSet : Java.Lang.IJavaObject
    {
    }

    public enum ComplexUnitType { Sp = 2 }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// A fixed 1080 by 1920 screen here, where Android reports the device's real size.
        /// </summary>
        public int WidthPixels { get; } = 1080;
        public int HeightPixels { get; } = 1920;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string value;
        private Uri(string value) { this.value = value; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string LastPathSegment
        {
            get
            {
                var path = value.Split('?')[0];
                var scheme = path.IndexOf("://", StringComparison.Ordinal);
                var segments = (scheme < 0 ? path : path.Substring(scheme + 3)).Split('/').Skip(scheme < 0 ? 0 : 1).Where(s => s.Length > 0);
                var last = segments.LastOrDefault();
                return last == null ? null : System.Uri.UnescapeDataString(last);
            }
        }

        public override string ToString() => value;
    }
}

namespace Android.Database
{
    public interface ICursor : Java.Lang.IJavaObject
    {
        int Count { get; }
        int Position { get; }
        bool MoveToPosition(int position);
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
    }

    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        private readonly string[] columns;
        private readonly List<Java.Lang.Object[]> rows = new List<Java.Lang.Object[]>();
        public MatrixCursor(string[] columnNames) { columns = columnNames; }

        public void AddRow(Java.Lang.Object[] columnValues) => rows.Add(columnValues);
        public int Count => rows.Count;
        public int Position { get; private set; } = -1;

        public bool MoveToPosition(int position)
        {
            Position = Math.Max(-1, Math.Min(position, rows.Count));
            return position >= 0 && position < rows.Count;
        }

        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);
        public string GetString(int columnIndex) => rows[Position][columnIndex]?.ToString();
    }

    public class CursorWrapper : Java.Lang.Object, ICursor
    {
        private readonly ICursor cursor;
        public CursorWrapper(ICursor cursor) { this.cursor = cursor; }
        public int Count => cursor.Count;
        public int Position => cursor.Position;
        public bool MoveToPosition(int position) => cursor.MoveToPosition(position);
        public int GetColumnIndex(string columnName) => cursor.GetColumnIndex(columnName);
        public string GetString(int columnIndex) => cursor.GetString(columnIndex);
    }
}

namespace Android.Provider
{
    public static class BaseColumns
    {
        public const string Id = "_id";
    }
}

namespace Android.Speech
{
    public static class RecognizerIntent
    {
    }
}
