using Java.Lang;

namespace ObmeVo.Accelerate.Droid.Helpers
{
    /// <summary>
    /// Represents native Java object.
    /// </summary>
    internal class JavaObject : Object
    {
        /// <summary>
        /// Gets the instance contained in <see cref="JavaObject"/>.
        /// </summary>
        /// <value><see cref="Java.Lang.Object"/> instance.</value>
        public object Instance { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="JavaObject"/> class.
        /// </summary>
        /// <param name="instance">Instance to wrap.</param>
        public JavaObject(object instance)
        {
            Instance = instance;
        }
    }
}
