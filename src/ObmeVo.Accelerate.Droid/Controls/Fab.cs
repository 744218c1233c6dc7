using Android.Content;
using Android.Graphics.Drawables;
using Android.Support.Design.Widget;
using Android.Util;

namespace ObmeVo.Accelerate.Droid.Controls
{
    /// <summary>
    /// Floating action button. Hide(true) moves it below the screen and Hide(false) brings it back; this is
    /// apart from Visibility, so a button moved away stays out of sight when it is made visible.
    /// </summary>
    public class Fab : FloatingActionButton
    {
        public Fab(Context context) : base(context)
        {
        }

        public Fab(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Drawable FabDrawable
        {
            get { return Drawable; }
            set { SetImageDrawable(value); }
        }

        public void Hide(bool hide)
        {
            TranslationY = hide ? Context.Resources.DisplayMetrics.HeightPixels : 0;
        }
    }
}
