// Stand-in for Xamarin.Android's Java bridge: Java.Lang (Object, String, ICharSequence), Java.Net and
// Android.Runtime (resource designer attribute, AndroidEnvironment's unhandled-exception raiser, CharSequence).
// Java.Lang.Object is a plain .NET object here; ints and strings convert to and from it as in Xamarin.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Java.Lang
{
    public interface IJavaObject : IDisposable
    {
    }

    public interface ICharSequence : IJavaObject
    {
        int Length();
        string ToString();
    }

    public class Object : IJavaObject
    {
        public void Dispose() => Dispose(true);

        /// <summary>
        /// Releases nothing in this stub, unlike Xamarin.Android, where disposing a
        /// Java.Lang.Object releases the handle to its Java peer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public static implicit operator Object(int value) => new Boxed(value);
        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static explicit operator int(Object value) => Convert.ToInt32(((Boxed)value).Value);

        public static Object FromArray<T>(T[] value) => value == null ? null : new JavaArray(value.Cast<object>().ToArray());

        public T[] ToArray<T>() => ((JavaArray)this).Items.Cast<T>().ToArray();
    }

    internal sealed class Boxed : Object
    {
        public readonly object Value;
        public Boxed(object value) { Value = value; }
        public override string ToString() => Value.ToString();
        public override bool Equals(object obj) => obj is Boxed b && Equals(b.Value, Value);
        public override int GetHashCode() => Value.GetHashCode();
    }

    internal sealed class JavaArray : Object
    {
        public readonly object[] Items;
        public JavaArray(object[] items) { Items = items; }
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string value;
        public String(string value) { this.value = value ?? ""; }
        public int Length() => value.Length;
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is String s && s.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }
}

namespace Java.Net
{
    /// <summary>
    /// Has no members in this stub, unlike Java's URLEncoder, which offers static Encode methods
    /// for form-encoding text.
    /// </summary>
    public static class URLEncoder
    {
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e) { Exception = e; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        // True when a handler marked the exception handled; otherwise the app dies, as on a device.
        internal static bool Raise(Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }

    public static class CharSequence
    {
        public static Java.Lang.ICharSequence[] ArrayFromStringArray(string[] values) =>
            values?.Select(v => (Java.Lang.ICharSequence)new Java.Lang.String(v)).ToArray();
    }
}
