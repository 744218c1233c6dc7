using ObmeVo.Accelerate.Droid.Helpers;
using Java.Lang;
using System;

namespace ObmeVo.Accelerate.Droid.Extensions
{
    /// <summary>
    /// Extension class for converting objects between JAVA and .NET
    /// </summary>
    public static class ObjExtensions
    {
        /// <summary>
        /// Converts any .NET value to a Java.Lang.Object
        /// </summary>
        /// <returns>The Java.Lang.Object created using the value provided</returns>
        /// <param name="value">Value to be converted</param>
        /// <typeparam name="T">The .NET type for the value</typeparam>
        public static Java.Lang.Object ToJavaObject<T>(this T value)
        {
            // Java cannot contain null in a generic list. Instead, use the JavaObject construct just so we can box
            if (Equals(value, default(T)) && !typeof(T).IsValueType)
                return null;
            return new JavaObject(value);
        }

        /// <summary>
        /// Converts any Java.Lang.Object to the specified .NET value
        /// </summary>
        /// <returns>The .NET value</returns>
        /// <param name="value">Java.Lang.Object to be converted</param>
        /// <typeparam name="T">The .NET type to be converted to</typeparam>
        public static T ToNetObject<T>(this Java.Lang.Object value)
        {
            // A Java null maps to the default of T, such as 0 for int.
            if (value == null)
                return default(T);

            // Only wrappers made by ToJavaObject carry a .NET instance.
            if (!(value is JavaObject))
            {
                throw new InvalidOperationException("Unable to convert to .NET object. Only Java.Lang.Object created " +
                    "with .ToJavaObject() can be converted.");
            }

            try
            {
                // A wrong T throws InvalidCastException, and the wrapper is disposed even then.
                return (T)((JavaObject)value).Instance;
            }
            finally
            {
                // The wrapper is disposed after one read, so each wrapper can be converted only
                // once.
                value.Dispose();
            }
        }
    }
}
