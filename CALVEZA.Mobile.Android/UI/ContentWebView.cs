/*
 * A web view that renders the bound Html and hands each tapped link to the bound Command instead
 * of navigating to it.
 */
using System.Windows.Input;
using Android.Content;
using Android.Util;
using Android.Webkit;

namespace CALVEZA.Mobile.Android.UI
{
    // shows the content's html; a tapped link runs Command with its address
    public class ContentWebView : WebView
    {
        private string html;

        public ContentWebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetWebViewClient(new LinkClient(this));
        }

        public ICommand Command { get; set; }

        public string Html
        {
            get { return html; }
            // A null value loads an empty page, which clears any earlier content.
            set { html = value; LoadDataWithBaseURL(null, value ?? string.Empty, "text/html", "utf-8", null); }
        }

        private class LinkClient : WebViewClient
        {
            private readonly ContentWebView view;

            public LinkClient(ContentWebView view) { this.view = view; }

            public override bool ShouldOverrideUrlLoading(WebView webView, string url)
            {
                view.Command?.Execute(url);
                // Returning true stops the web view from loading the link itself. With no Command
                // set, a tap does nothing.
                return true;
            }
        }
    }
}
