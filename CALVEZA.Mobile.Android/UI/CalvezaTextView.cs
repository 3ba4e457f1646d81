using Android.Content;
using Android.Util;
using Android.Widget;

namespace CALVEZA.Mobile.Android.UI
{
    // the app's text view (a link or label in the app's own type face)
    public class CalvezaTextView : TextView
    {
        /// <summary>
        /// This constructor lets the view be inflated from layout XML.
        /// </summary>
        public CalvezaTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
