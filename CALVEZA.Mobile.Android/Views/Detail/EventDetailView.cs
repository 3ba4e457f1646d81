/*
 * Android portrait activity that shows one event's details from an EventDetailViewModel. OnCreate
 * sets the layout, wires view properties to view-model members through a single binding set, and
 * stores the header image view and the screen density. Scroll callbacks then move that image to
 * give a parallax effect, and the options menu exposes a share item that runs the view model's
 * ShareCommand.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Droid.Views;
using CALVEZA.Mobile.Android.Converter;
using CALVEZA.Mobile.Android.Helpers;
using CALVEZA.Mobile.Android.UI;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.Android.Views.Detail
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class EventDetailView : ViewBase, ParallaxScrollView.IOnScrollViewListener, IMenuItemOnMenuItemClickListener
    {
        private BaseImageView backgroundImageView;
        /// <summary>
        /// Last visible-top offset applied to the image, so repeated callbacks with an unchanged
        /// offset skip the SetY call.
        /// </summary>
        private int lastTopValue;
        private BindableProgress bindableProgress;
        /// <summary>
        /// Relies on backgroundImageView, which OnCreate assigns after registering this listener.
        /// </summary>
        public void OnScrollChanged(ParallaxScrollView v, int l, int t, int oldl, int oldt)
        {
            Rect scrollBounds = new Rect();
            backgroundImageView.GetLocalVisibleRect(scrollBounds);
            if (lastTopValue != scrollBounds.Top)
            {
                lastTopValue = scrollBounds.Top;
                // Moves the image by half the hidden amount so it scrolls at half speed. For
                // example, a visible top of 80 gives a Y of 40.
                backgroundImageView.SetY((float)(scrollBounds.Top / 2.0));
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.EventMenu, menu);

            IMenuItem shareItem = menu.FindItem(Resource.Id.ShareMenuItem);
            shareItem.SetOnMenuItemClickListener(this);

            // When Content is still null, the share item keeps the visibility given by the menu
            // resource.
            if (((EventDetailViewModel)ViewModel).Content != null)
            {
                // Sharing is offered only when the event has a non-empty Url.
                shareItem.SetVisible(!string.IsNullOrEmpty(((EventDetailViewModel)ViewModel).Content.Url));
            }

            return true;
        }

        public bool OnMenuItemClick(IMenuItem menuItem)
        {
            ((EventDetailViewModel)ViewModel).ShareCommand.Execute(null);
            return true;
        }

        protected void ApplyBindings()
        {
            // All bindings are collected in one set and take effect together when Apply is called
            // at the end.
            var bindings = this.CreateBindingSet<EventDetailView, EventDetailViewModel>();

            var htmlView = FindViewById<ContentWebView>(Resource.Id.contentWebView);
            bindings.Bind(htmlView).For(p => p.Html).To(vm => vm.Content.Content);
            bindings.Bind(htmlView).For(p => p.Command).To(vm => vm.OpenWebViewCommand);

            // The progress indicator's default text is the general waiting string until the bound
            // BusyMessage replaces it.
            bindableProgress = new BindableProgress(this, AppResources.Waiting_General);
            bindings.Bind(bindableProgress).For(p => p.Message).To(vm => vm.BusyMessage);
            bindings.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);

            var errorLayout = FindViewById<LinearLayout>(Resource.Id.errorLayout);
            bindings.Bind(errorLayout).For(p => p.Visibility).To(x => x.IsNoInternetConnection).WithConversion(new BoolVisibilityValueConverter(), null);
            var locationAvailable = FindViewById<TextView>(Resource.Id.nodataTextView);
            bindings.Bind(locationAvailable).For(p => p.Visibility).To(vm => vm.Content.HasLocation).WithConversion(new BoolVisibilityValueConverter(), null);
            var ticketsOnSale = FindViewById<TextView>(Resource.Id.loadingTextView);
            bindings.Bind(ticketsOnSale).For(p => p.Visibility).To(vm => vm.Content.HasTickets).WithConversion(new BoolVisibilityValueConverter(), null);
            var errorConnectivity = FindViewById<TextView>(Resource.Id.connectivityTextView);
            bindings.Bind(errorConnectivity).For(p => p.Visibility).To(vm => vm.Content.HasTickets).WithConversion(new BoolVisibilityValueConverter(), null);

            bindings.Apply();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.EventDetailView);

            Title = AppResources.Event_Title;

            // Must follow SetContentView, because the FindViewById lookups need the inflated
            // layout.
            ApplyBindings();

            // Density must be set before ScaleDrawable runs, because it converts the requested
            // sizes into pixels.
            scale = Resources.DisplayMetrics.Density;
            var scroll = FindViewById<ParallaxScrollView>(Resource.Id.parallaxScrollView);
            scroll.SetOnScrollViewListener(this);

            backgroundImageView = FindViewById<BaseImageView>(Resource.Id.eventPhotoImageView);

            var location = FindViewById<TextView>(Resource.Id.contactimeLocation);
            location.PaintFlags |= PaintFlags.UnderlineText;
        }

        private float scale;
        Drawable ScaleDrawable(Drawable drawable, int width, int height)
        {

            int intrinsicWidth = drawable.IntrinsicWidth;
            int intrinsicHeight = drawable.IntrinsicHeight;

            width = (int)(width * scale);
            height = (int)(height * scale);

            // Scales by whichever requested side differs more from the intrinsic size, keeping the
            // aspect ratio. For example, a 200x120 drawable asked for 50x50 at density 2 (100x100)
            // gives differences of 100 and 20, so the ratio is 100/200 = 0.5 and the bounds become
            // 100x60.
            float diffRatio = Math.Abs(intrinsicWidth - width) - Math.Abs(intrinsicHeight - height) > 0 ? (float)width / intrinsicWidth : (float)height / intrinsicHeight;

            drawable.Bounds = new Rect(0, 0, (int)(diffRatio * intrinsicWidth), (int)(diffRatio * intrinsicHeight));
            return drawable;
        }
    }
}
