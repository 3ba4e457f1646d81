// Stands in for Mono.Android's views and widgets (Android.Views, Android.Widget, Android.Text, Android.Graphics, Android.Webkit):
// the properties, events and methods the app and its bindings use; no drawing or measuring.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Stub;
using Android.Text;
using Android.Util;

namespace Android.Graphics
{
    /// <summary>
    /// Views keep their state in plain properties and raise their events synchronously on the
    /// caller's thread. A view tree is only parent and child lists, and FindViewById searches it
    /// depth first for the first matching id. List rows come from the adapter, menus from the app's
    /// menu XML, and web pages from HTTP responses held as text.
    /// </summary>
    [Flags]
    public enum PaintFlags { UnderlineText = 8, StrikeThruText = 16, FakeBoldText = 32 }

    public class Rect
    {
        public Rect() { }
        public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left, Top, Right, Bottom;
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        public int IntrinsicWidth { get; set; }
        public int IntrinsicHeight { get; set; }
        public Rect Bounds { get; set; }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
    }
}

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View
    {
        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }

        public Context Context { get; }
        public int Id { get; set; }
        public ViewGroup Parent { get; internal set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public float Y { get; private set; }
        public void SetY(float value) => Y = value;

        public event EventHandler Click;
        /// <summary>
        /// Clickable is true only while a Click handler is attached and cannot be set. In Android
        /// it is a settable flag, which attaching a click listener also turns on.
        /// </summary>
        public bool Clickable => Click != null;
        public virtual bool PerformClick() { Click?.Invoke(this, EventArgs.Empty); return Click != null; }

        // nothing is laid out: the visible rect is empty
        public bool GetLocalVisibleRect(Rect r) { r.Left = r.Top = r.Right = r.Bottom = 0; return Visibility == ViewStates.Visible; }

        public T FindViewById<T>(int id) where T : View => (T)Find(id);
        protected internal virtual View Find(int id) => Id == id ? this : null;
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        private readonly List<View> children = new List<View>();
        public IEnumerable<View> Children => children;
        public int ChildCount => children.Count;
        public View GetChildAt(int index) => children[index];
        /// <summary>
        /// A child that already has a parent is moved here without a check and stays in its old
        /// group's list. Android throws IllegalStateException for such a child.
        /// </summary>
        public void AddView(View child) { child.Parent = this; children.Add(child); }
        public void RemoveAllViews() { children.ForEach(c => c.Parent = null); children.Clear(); }
        protected internal override View Find(int id) => base.Find(id) ?? children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
    }

    public class LayoutInflater
    {
        private readonly Context context;
        public LayoutInflater(Context context) { this.context = context; }
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => LayoutXml.Inflate(context, resource, root, attachToRoot, null);
    }

    public interface IMenuItemOnMenuItemClickListener
    {
        bool OnMenuItemClick(IMenuItem item);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string TitleFormatted { get; }
        bool IsVisible { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener listener);
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }

    public class MenuItem : IMenuItem
    {
        public int ItemId { get; set; }
        public string TitleFormatted { get; set; }
        public bool IsVisible { get; set; } = true;
        public IMenuItemOnMenuItemClickListener Listener { get; private set; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener listener) { Listener = listener; return this; }
    }

    public class Menu : IMenu
    {
        public List<MenuItem> Items { get; } = new List<MenuItem>();
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
        public IMenuItem Add(int groupId, int itemId, int order, string title) { var item = new MenuItem { ItemId = itemId, TitleFormatted = title }; Items.Add(item); return item; }
    }

    // reads Resources/menu/NAME.xml: <item android:id="@+id/x" android:title="..." android:visible="false"/>
    public class MenuInflater
    {
        public void Inflate(int menuRes, IMenu menu)
        {
            // Descendants flattens nested items, including submenu items, into this one menu with
            // group and order 0, unlike Android, which builds submenus and reads groups and
            // ordering.
            foreach (var element in Os.Xml("menu", menuRes, "xml").Descendants().Where(e => e.Name.LocalName == "item"))
            {
                var item = menu.Add(0, LayoutXml.IdOf(LayoutXml.Attr(element, "id")), 0, Os.Text(LayoutXml.Attr(element, "title")));
                item.SetVisible(LayoutXml.Attr(element, "visible") != "false");
            }
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum ToastLength { Short, Long }

    public class Toast
    {
        private string text;
        /// <summary>
        /// Context and duration are ignored. Show only appends the text to Os.Toasts; nothing is
        /// displayed.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };
        public void Show() => Os.Toasts.Add(text);
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) { }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        private string text = "";
        public virtual string Text
        {
            get => text;
            // Setting the same text again raises no TextChanged here, whereas Android's setText
            // notifies its watchers on every call. Null is stored as an empty string.
            set { if (text == (value ?? "")) return; text = value ?? ""; TextChanged?.Invoke(this, new TextChangedEventArgs()); }
        }
        public string Hint { get; set; }
        public string Error { get; set; }
        public PaintFlags PaintFlags { get; set; }
        public bool Password { get; set; }
        public event EventHandler<TextChangedEventArgs> TextChanged;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public class CheckedChangeEventArgs : EventArgs
        {
        }

        private bool isChecked;
        public bool Checked
        {
            get => isChecked;
            set { if (isChecked == value) return; isChecked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs()); }
        }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public override bool PerformClick() { Checked = !Checked; return base.PerformClick(); }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public abstract class BaseAdapter
    {
        internal event EventHandler Changed;
        public abstract int Count { get; }
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public void NotifyDataSetChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    // rows = the adapter's views, rebuilt when its data changes: as on a phone, the rows shown are handed back to the
    // adapter to reuse (convertView); a new adapter gets none
    public class ListView : ViewGroup
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        private BaseAdapter adapter;
        public bool ItemsCanFocus { get; set; }
        public virtual BaseAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null) adapter.Changed -= Rebuild;
                adapter = value;
                if (adapter != null) adapter.Changed += Rebuild;
                RemoveAllViews();
                Rebuild(this, EventArgs.Empty);
            }
        }
        public IEnumerable<View> Rows => Children;

        private void Rebuild(object sender, EventArgs e)
        {
            var shown = Children.ToList();
            RemoveAllViews();
            // Every position from 0 to Count is built at once, and the old row at the same index
            // is passed back as convertView. Android builds only the rows on screen.
            for (var i = 0; adapter != null && i < adapter.Count; i++) AddView(adapter.GetView(i, i < shown.Count ? shown[i] : null, this));
        }
    }

    public class Spinner : View
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Webkit
{
    public class WebViewClient
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    // a phone's browser without drawing: shows a page as text; its links are the targets a user taps (numbered from 1).
    // http(s) pages are fetched and redirects followed, after the caller's work. Every navigation but the app's own
    // LoadUrl/LoadData is offered to the client first; a fetched page, once loaded, is reported to it.
    public class WebView : Android.Views.View
    {
        private static readonly HttpClient Web = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        private const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        private WebViewClient client = new WebViewClient();
        public string Url { get; private set; }
        public string Page { get; private set; }
        public void SetWebViewClient(WebViewClient value) => client = value ?? new WebViewClient();

        public void LoadUrl(string url) => Load(url);
        /// <summary>
        /// The data is only stored: no client callback runs and no OnPageFinished follows, while
        /// Android reports onPageFinished for loaded data.
        /// </summary>
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) { Url = baseUrl; Page = data; }

        public List<string> Links => Regex.Matches(Page ?? "", "<a\\s[^>]*href\\s*=\\s*[\"']([^\"']*)[\"'][^>]*>", I)
            .Select(m => Resolve(Decode(m.Groups[1].Value))).ToList();
        public string Text => Flat(Regex.Replace(Page ?? "", "<(script|style)[^>]*>.*?</\\1>", "", I));

        // a tap on link `index`: it goes unless the client takes it
        public void TapLink(int index)
        {
            var url = Links[index];
            if (!client.ShouldOverrideUrlLoading(this, url)) Load(url);
        }

        private async void Load(string url)
        {
            Url = url;
            Page = "";
            try
            {
                while (url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    using var response = await Web.GetAsync(url);
                    if ((int)response.StatusCode / 100 == 3 && response.Headers.Location != null)
                    {
                        url = Resolve(response.Headers.Location.ToString());
                        if (client.ShouldOverrideUrlLoading(this, url)) return;
                        Url = url;
                        continue;
                    }
                    var body = await response.Content.ReadAsStringAsync();
                    Page = response.IsSuccessStatusCode ? body : "(HTTP " + (int)response.StatusCode + ") " + body;
                    client.OnPageFinished(this, Url);
                    return;
                }
            }
            catch (Exception e) { Page = "(page not loaded: " + e.Message + ")"; }
        }

        private string Resolve(string href) => Uri.TryCreate(Url, UriKind.Absolute, out var page) && Uri.TryCreate(page, href, out var full) ? full.ToString() : href;
        private static string Decode(string text) => System.Net.WebUtility.HtmlDecode(text);
        private static string Flat(string html) => Decode(Regex.Replace(Regex.Replace(html ?? "", "<[^>]+>", " "), "\\s+", " ").Trim());
    }
}
