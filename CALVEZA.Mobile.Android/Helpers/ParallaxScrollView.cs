using Android.Content;
using Android.Util;
using Android.Widget;

namespace CALVEZA.Mobile.Android.Helpers
{
    // a scroll view that tells its listener when it scrolls (the detail pages move their picture with it)
    public class ParallaxScrollView : ScrollView
    {
        private IOnScrollViewListener listener;

        public ParallaxScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public interface IOnScrollViewListener
        {
            /// <summary>
            /// l and t are the new horizontal and vertical scroll offsets; oldl and oldt are the
            /// previous ones.
            /// </summary>
            void OnScrollChanged(ParallaxScrollView v, int l, int t, int oldl, int oldt);
        }

        /// <summary>
        /// Only one listener is held. Setting another replaces it, and null stops notification.
        /// </summary>
        public void SetOnScrollViewListener(IOnScrollViewListener onScrollViewListener)
        {
            listener = onScrollViewListener;
        }

        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            base.OnScrollChanged(l, t, oldl, oldt);
            listener?.OnScrollChanged(this, l, t, oldl, oldt);
        }
    }
}
