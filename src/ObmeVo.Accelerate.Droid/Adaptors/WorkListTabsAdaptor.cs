/*
 * Pager adapter for two work-list tabs, each a WorkListFragment: page 0 is a best-fit list and
 * page 1 an all-works list. Tab titles are read from string resources.
 */
using Android.Content;
using Android.Support.V4.App;
using ObmeVo.Accelerate.Droid.Fragments;

namespace ObmeVo.Accelerate.Droid.Adaptors
{
    public class WorkListTabsAdaptor : FragmentPagerAdapter
    {

        private readonly Context _context;

        public WorkListTabsAdaptor(Context context, FragmentManager fm) : base(fm)
        {
            _context = context;
        }

        public override int Count => 2;

        public override Fragment GetItem(int position)
        {
            if (position == 0)
            {
                return WorkListFragment.NewInstance("BestFit");
            }
            // Any position other than 0 yields the all-works list.
            return WorkListFragment.NewInstance("AllWorks");
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            var bestFitTitle = _context.Resources.GetText(Resource.String.bestFits);
            var allWorkTitle = _context.Resources.GetText(Resource.String.allwork);
            // Both titles are built on each call and indexed by position, so only 0 and 1 are
            // valid, matching Count.
            return Android.Runtime.CharSequence.ArrayFromStringArray(new string[] { bestFitTitle, allWorkTitle })[position];
        }
    }
}
