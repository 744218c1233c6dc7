/*
 * Provides a view group that lays its children out left to right and wraps them onto a new row
 * when the current row is full, plus a label item with a close button. Measuring and layout run
 * the same row-breaking pass over visible children. OnMeasure sizes the group from the widest row
 * and the summed row heights, and OnLayout repeats the grouping to place each child. The
 * layout-param overrides give every child CloseableItemLayoutParams, which both passes cast to for
 * margins. RemoveFromViewWithAnimation plays an exit animation before taking an item out.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using ObmeVo.Accelerate.Core.Services;
using JimBobBennett.MvvmLight;
using Math = System.Math;

namespace ObmeVo.Accelerate.Droid.Controls
{
    public class CloseableItemList : ViewGroup
    {
        public CloseableItemList(Context context)
            : this(context, null)
        {
        }

        public CloseableItemList(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected override void OnMeasure(int widthMSpec, int heightMSpec)
        {
            base.OnMeasure(widthMSpec, heightMSpec);

            // Space for children inside the horizontal padding; a row breaks when adding a child
            // would pass this width.
            var parentWidth = MeasureSpec.GetSize(widthMSpec) - PaddingLeft - PaddingRight;
            var parentHeight = MeasureSpec.GetSize(heightMSpec);

            var widthMode = MeasureSpec.GetMode(widthMSpec);
            var heightMode = MeasureSpec.GetMode(heightMSpec);

            var childCount = ChildCount;
            var height = 0;
            var width = 0;
            var rowHeight = 0;
            int maxRowWidth = 0;

            for (int i = 0; i < childCount; i++)
            {
                var child = GetChildAt(i);
                var availableWidth = parentWidth;

                if (child.Visibility == ViewStates.Gone) continue;

                var availableHeight = parentHeight;
                // AtMost lets a child be narrower than the inner width but not wider; Unspecified
                // height lets children take the height they want.
                var childWidthMSpec = MeasureSpec.MakeMeasureSpec(availableWidth, MeasureSpecMode.AtMost);
                var childHeightMSpec = MeasureSpec.MakeMeasureSpec(availableHeight, MeasureSpecMode.Unspecified);

                child.Measure(childWidthMSpec, childHeightMSpec);

                // The cast relies on CheckLayoutParams and the GenerateLayoutParams overrides
                // giving every child CloseableItemLayoutParams.
                var childLayout = (CloseableItemLayoutParams)child.LayoutParameters;
                var childFullWidth = child.MeasuredWidth + childLayout.LeftMargin + childLayout.RightMargin;

                // Example: inner width 300 and children 120, 120 and 100 wide including margins.
                // 120 + 120 fits, but 240 + 100 exceeds 300, so the third child starts a second
                // row, maxRowWidth becomes 240 and height grows by the first row's height.
                if (width + childFullWidth > parentWidth)
                {
                    maxRowWidth = Math.Max(maxRowWidth, width);
                    width = childFullWidth;
                    height += rowHeight;
                    rowHeight = child.MeasuredHeight + childLayout.TopMargin + childLayout.BottomMargin;
                }
                else
                {
                    width += childFullWidth;
                    rowHeight = Math.Max(rowHeight, child.MeasuredHeight + childLayout.TopMargin + childLayout.BottomMargin);
                }
            }

            // The last row is closed after the loop, so a Gone last child does not drop it.
            maxRowWidth = Math.Max(maxRowWidth, width);
            height += rowHeight;

            // Padding is added only after the widest row and the rows' height are known.
            maxRowWidth += PaddingLeft + PaddingRight;
            height += PaddingTop + PaddingBottom;

            // Exactly keeps the size the parent demands; any other mode uses the computed content
            // size.
            SetMeasuredDimension(widthMode == MeasureSpecMode.Exactly ? MeasureSpec.GetSize(widthMSpec) : maxRowWidth,
                heightMode == MeasureSpecMode.Exactly ? parentHeight : height);
        }

        public void RemoveFromViewWithAnimation<TState>(CloseableItem itemToRemove, TState state, Action<TState> onAnimationEnd)
        {
            // Each removal loads its own animation, so the end of one removal's animation never
            // removes another item or runs its callback.
            var discardAnimation = AnimationUtils.LoadAnimation(Context, Resource.Animation.flyawaytobottom);
            // Declared as null first so the delegate can refer to itself and unsubscribe.
            EventHandler<Animation.AnimationEndEventArgs> listenerForCallbackForDeleteAnimationEnd = null;
            listenerForCallbackForDeleteAnimationEnd = delegate
            {
                // The callback runs before the view is removed, and the handler then unsubscribes
                // so it fires once.
                onAnimationEnd(state);
                RemoveView(itemToRemove);
                discardAnimation.AnimationEnd -= listenerForCallbackForDeleteAnimationEnd;
            };
            discardAnimation.AnimationEnd += listenerForCallbackForDeleteAnimationEnd;
            itemToRemove.StartAnimation(discardAnimation);
        }

        public override LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new CloseableItemLayoutParams(Context, attrs);
        }

        protected override LayoutParams GenerateLayoutParams(LayoutParams p)
        {
            return new CloseableItemLayoutParams(p);
        }

        protected override LayoutParams GenerateDefaultLayoutParams()
        {
            // Children added without params fill the parent in both directions; CloseableItem
            // changes its own to wrap content once attached.
            return new CloseableItemLayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
        }

        /// <summary>
        /// Only CloseableItemLayoutParams pass, so Android converts params of any other type
        /// through the protected GenerateLayoutParams(LayoutParams) when a child is added.
        /// </summary>
        protected override bool CheckLayoutParams(LayoutParams p)
        {
            return base.CheckLayoutParams(p) && p is CloseableItemLayoutParams;
        }

        /// <summary>
        /// Groups visible children into rows again using the Width inside the padding, as measure
        /// does, then stacks the rows from the top padding, each starting at the left padding. Each
        /// row is as tall as its tallest child, margins included.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            //re-layout according to row
            var rowList = new List<List<View>>();
            var rowHeights = new List<int>();

            // Uses the laid-out Width rather than the measure spec, so rows break the same way as
            // in OnMeasure only when the two widths agree.
            var width = Width - PaddingLeft - PaddingRight;

            int rowWidth = 0, rowHeight = 0;

            var viewRows = new List<View>();

            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);

                if (child.Visibility == ViewStates.Gone) continue;

                var lp = (CloseableItemLayoutParams)child.LayoutParameters;
                var childFullWidth = child.MeasuredWidth + lp.LeftMargin + lp.RightMargin;
                var childFullHeight = child.MeasuredHeight + lp.BottomMargin + lp.TopMargin;

                // If the first child alone is wider than width, an empty row of height 0 is
                // recorded before it.
                if (rowWidth + childFullWidth > width)
                {
                    rowHeights.Add(rowHeight);
                    rowList.Add(viewRows);

                    rowHeight = 0;
                    rowWidth = 0;
                    viewRows = new List<View>();
                }

                rowWidth += childFullWidth;
                rowHeight = Math.Max(rowHeight, childFullHeight);

                viewRows.Add(child);
            }

            // Closes the last row, which is empty when there are no visible children.
            rowHeights.Add(rowHeight);
            rowList.Add(viewRows);

            var rows = rowList.Count;
            int top = PaddingTop;

            for (int i = 0; i < rows; i++)
            {
                rowHeight = rowHeights[i];
                viewRows = rowList[i];

                int viewRowSize = viewRows.Count;
                int viewLeft = PaddingLeft;

                for (int j = 0; j < viewRowSize; j++)
                {
                    var child = viewRows[j];

                    if (child.Visibility == ViewStates.Gone) continue;

                    var lp = (CloseableItemLayoutParams)child.LayoutParameters;
                    var childWidth = child.MeasuredWidth;

                    // Each child is placed at its measured size, offset by its left and top
                    // margins, in a slot that also reserves its right margin.
                    child.Layout(viewLeft + lp.LeftMargin,
                        top + lp.TopMargin,
                        viewLeft + childWidth + lp.LeftMargin,
                        top + child.MeasuredHeight + lp.TopMargin);

                    viewLeft += childWidth + lp.LeftMargin + lp.RightMargin;
                }

                // Rows stack by their full height; children shorter than the row stay at its top.
                top += rowHeight;
            }
        }

        /// <summary>
        /// Adds nothing to MarginLayoutParams; the separate type lets CheckLayoutParams recognise
        /// params made by this group.
        /// </summary>
        public class CloseableItemLayoutParams : MarginLayoutParams
        {
            public CloseableItemLayoutParams(LayoutParams source)
                : base(source)
            {
            }

            public CloseableItemLayoutParams(int width, int height)
                : base(width, height)
            {
            }

            public CloseableItemLayoutParams(Context context, IAttributeSet attr)
                : base(context, attr)
            {
            }
        }

        /// <summary>
        /// Nested in CloseableItemList. It inflates closeableItemControl and finds its label and
        /// close button by the view tags "labeltxt" and "closebtn", so the layout must carry those
        /// tags.
        /// </summary>
        public sealed class CloseableItem : FrameLayout
        {
            private readonly TextView textview;
            private ImageButton imageButton;

            /// <summary>
            /// Raised with this item when the close button is clicked; nothing happens if no
            /// handler is attached.
            /// </summary>
            public event OnCloseDelete OnClose;

            public string Text
            {
                get { return textview.Text; }
                set { textview.Text = value; }
            }

            public IList<string> Tags { get; set; }

            public CloseableItem(Context context) : base(context)
            {
                var view = LayoutInflater.From(context).Inflate(Resource.Layout.closeableItemControl, null);

                AddView(view);
                textview = (TextView)FindViewWithTag("labeltxt");
                imageButton = (ImageButton)FindViewWithTag("closebtn");
                imageButton.Click += imageButton_Click;
            }

            void imageButton_Click(object sender, EventArgs e)
            {
                if (OnClose != null)
                {
                    OnClose(this);
                }
            }

            /// <summary>
            /// Forces wrap-content size and fixed pixel padding each time the item is attached,
            /// overriding whatever size the parent's params gave it.
            /// </summary>
            protected override void OnAttachedToWindow()
            {
                base.OnAttachedToWindow();

                var layoutParameters = LayoutParameters;

                layoutParameters.Width = ViewGroup.LayoutParams.WrapContent;
                layoutParameters.Height = ViewGroup.LayoutParams.WrapContent;

                SetPadding(0, 5, 18, 12);
            }

            public delegate void OnCloseDelete(CloseableItem closeableItem);

            /// <summary>
            /// Used when the item is inflated from XML; the first attribute of closeableItemStyle
            /// becomes the label text.
            /// </summary>
            public CloseableItem(Context context, IAttributeSet attrs)
                : base(context, attrs)
            {
                var typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.closeableItemStyle, 0, 0);
                var view = LayoutInflater.From(context).Inflate(Resource.Layout.closeableItemControl, null);
                AddView(view);
                textview = (TextView)FindViewWithTag("labeltxt");
                imageButton = (ImageButton)FindViewWithTag("closebtn");
                imageButton.Click += imageButton_Click;

                this.Text = typedArray.GetString(0);
                textview.Text = this.Text;
                // Recycle releases the styled attributes after the text is read; the array must
                // not be used afterwards.
                typedArray.Recycle();
            }
        }
    }
}
