using Android.OS;
using Android.Support.V4.App;
using Android.Views;

namespace ObmeVo.Accelerate.Droid.Fragments
{
    /// <summary>
    /// Fragment showing the Fragment1 layout.
    /// </summary>
    public class Fragment1 : BaseFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }
        /// <summary>
        /// New Instance of Fragment1 to be initialized
        /// </summary>
        /// <returns>Fragment1 Object</returns>
        public static Fragment1 NewInstance()
        {
            // An empty arguments bundle is attached so later code can add arguments without a null
            // check.
            return new Fragment1 { Arguments = new Bundle() };
        }
        /// <summary>
        /// Overridden method for creating the fragment View
        /// </summary>
        /// <param name="inflater">Layout INflator</param>
        /// <param name="container">View group container</param>
        /// <param name="savedInstanceState">Saved Instance State of bundle</param>
        /// <returns></returns>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflating with a null parent ignores layout parameters set on the root of the
            // layout.
            return inflater.Inflate(Resource.Layout.Fragment1, null);

        }
    }
}
