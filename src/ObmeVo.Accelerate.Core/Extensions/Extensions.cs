using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;

namespace ObmeVo.Accelerate.Core.Extensions
{
    /// <summary>
    /// Extensions
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Add collection of Observable to Observablecollection
        /// </summary>
        /// <typeparam name="T">Generic Type</typeparam>
        /// <param name="collection">Observable collection</param>
        /// <param name="items">items to add</param>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            // The items are copied to a list first, so they can come from the target collection
            // itself without changing it during the loop.
            foreach (var item in items.ToList())
            {
                // Each item raises its own change notification; there is no single batch
                // notification for the whole range.
                collection.Add(item);
            }
        }

        /// <summary>
        /// Deserializes the string.
        /// </summary>
        /// <typeparam name="T">the type</typeparam>
        /// <param name="jsonstring">the json string.</param>
        /// <returns>
        /// The object
        /// </returns>
        public static T FromJson<T>(this string jsonstring)
        {
            // A null or malformed string follows Json.NET's behavior, which can be a null result
            // or an exception.
            return JsonConvert.DeserializeObject<T>(jsonstring);
        }

        /// <summary>
        /// Serializes the object.
        /// </summary>
        /// <typeparam name="T">the tpe</typeparam>
        /// <param name="obj">the object</param>
        /// <returns>serialized string</returns>
        public static string ToJson<T>(this T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
