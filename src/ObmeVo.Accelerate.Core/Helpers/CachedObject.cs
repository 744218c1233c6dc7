using System;
using System.Runtime.Serialization;

namespace ObmeVo.Accelerate.Core.Helpers
{
    /// <summary>
    /// Cached Object
    /// </summary>
    /// <typeparam name="T">Type of Object to Cache</typeparam>
    [DataContract]
    public class CachedObject<T>
    {
        /// <summary>
        /// The backing field is what gets cleared on expiry, so a value set once reads as default
        /// after its expiry passes.
        /// </summary>
        private T data;

        /// <summary>
        /// Gets or sets the expiry.
        /// </summary>
        /// <value>
        /// The expiry.
        /// </value>
        [DataMember]
        public DateTime Expiry { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        [DataMember]
        public T Data
        {
            get
            {
                // Expiry is compared against UTC time, so writers must store it in UTC; a default
                // Expiry of DateTime.MinValue makes the data read as expired at once.
                if (DateTime.UtcNow > this.Expiry)
                {
                    // Clearing is lazy and permanent: once a read happens past the expiry, the
                    // value is gone even if Expiry is later moved forward.
                    this.data = default(T);
                }

                return this.data;
            }

            set
            {
                this.data = value;
            }
        }
    }
}
