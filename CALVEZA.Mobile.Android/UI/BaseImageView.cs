using Android.Content;
using Android.Util;
using Cirrious.MvvmCross.Binding.Droid.Views;

namespace CALVEZA.Mobile.Android.UI
{
    // the header picture of the detail pages, loaded from its ImageUrl
    public class BaseImageView : MvxImageView
    {
        /// <summary>
        /// This constructor lets layouts inflate the view from XML.
        /// </summary>
        public BaseImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
