/*
 * Inflates the pop-up layout and binds nothing, so all of its content comes from the layout
 * resource.
 */
using Android.OS;
using Android.App;
using Cirrious.MvvmCross.Droid.Views;
using Android.Content.PM;

namespace CALVEZA.Mobile.Android.Views.Basket
{
	/// <summary>
	/// Dialog-themed and marked NoHistory, so it is not kept on the back stack after the user moves
	/// on.
	/// </summary>
	[Activity (ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true, Theme = "@style/AppTheme.Dialog")]
	public class BasketPopUpView : ViewBase
	{
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView(Resource.Layout.BasketPopUpView);
		}
    }
}
