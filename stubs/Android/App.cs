// Stands in for Mono.Android's application model: Android.App.Activity and its attributes, Android.Content (Context, Intent),
// Android.Net.Uri, Android.OS.Bundle, Android.Content.PM/Res, Android.Util, and AppCompat's activity and action bar (Android.Support.V7.App).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Stub;
using Android.Views;

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified, Portrait }
    public enum LaunchMode { Multiple, SingleTask }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceUri, string name);
    }

    public class DisplayMetrics
    {
        /// <summary>
        /// Density is fixed at 1 in this stub, so sizes computed from dp equal their dp values. On
        /// Android the value comes from the device's screen.
        /// </summary>
        public float Density { get; set; } = 1;
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();
    }
}

namespace Android.Net
{
    // scheme://authority/path
    public class Uri
    {
        private readonly string text;
        private Uri(string text) { this.text = text; }

        public static Uri Parse(string text) => new Uri(text);

        public string Scheme => text.Contains(":") ? text.Substring(0, text.IndexOf(':')) : null;
        public string EncodedAuthority
        {
            get
            {
                var start = text.IndexOf("//", StringComparison.Ordinal);
                if (start < 0) return null;
                var rest = text.Substring(start + 2);
                var end = rest.IndexOfAny(new[] { '/', '?', '#' });
                return end < 0 ? rest : rest.Substring(0, end);
            }
        }
        public override string ToString() => text;
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000 }

    public class Context
    {
        public virtual Context ApplicationContext => Os.ApplicationContext;
        public Resources Resources { get; } = new Resources();
        public void StartActivity(Intent intent) => Os.StartActivity(intent);
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW", ActionSend = "android.intent.action.SEND",
            ActionInsert = "android.intent.action.INSERT", ActionMain = "android.intent.action.MAIN", ActionChooser = "android.intent.action.CHOOSER",
            CategoryDefault = "android.intent.category.DEFAULT", CategoryBrowsable = "android.intent.category.BROWSABLE",
            CategoryHome = "android.intent.category.HOME", CategoryLauncher = "android.intent.category.LAUNCHER",
            ExtraEmail = "android.intent.extra.EMAIL", ExtraCc = "android.intent.extra.CC", ExtraSubject = "android.intent.extra.SUBJECT",
            ExtraText = "android.intent.extra.TEXT", ExtraTitle = "android.intent.extra.TITLE", ExtraHtmlText = "android.intent.extra.HTML_TEXT",
            ExtraIntent = "android.intent.extra.INTENT";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }
        /// <summary>
        /// The context is ignored in this stub, which keeps only the activity type. Android's
        /// Intent(Context, Class) uses the context's package to build the component name.
        /// </summary>
        public Intent(Context context, Type type) { Component = type; }

        public string Action { get; set; }
        public Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public List<string> Categories { get; } = new List<string>();
        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();
        public Type Component { get; private set; }
        internal object Request;

        public Intent SetType(string type) { Type = type; return this; }
        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetComponent(Type type) { Component = type; return this; }
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);
        public Intent PutExtra(string name, long value) => Put(name, value);
        private Intent Put(string name, object value) { Extras[name] = value; return this; }

        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).Put(ExtraIntent, target).Put(ExtraTitle, title);

        // how the device prints what the app handed to another app
        public override string ToString() =>
            "intent " + Action + (Data != null ? " data=" + Data : "") + (Type != null ? " type=" + Type : "")
            + (Categories.Count > 0 ? " categories=" + string.Join(",", Categories) : "") + (Flags != 0 ? " flags=" + Flags : "")
            + string.Concat(Extras.Select(e => " " + e.Key.Replace("android.intent.extra.", "") + "=" + Show(e.Value)));

        private static string Show(object value) => value is string[] list ? "[" + string.Join(",", list) + "]" : value is Intent intent ? "{" + intent + "}" : "\"" + value + "\"";
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
    }

    public class Activity : Context
    {
        private FragmentManager fragmentManager;

        public Intent Intent { get; set; }
        public virtual string Title { get; set; }
        public bool IsFinishing { get; private set; }
        public View ContentView { get; private set; }
        public IMenu OptionsMenu { get; private set; }
        public FragmentManager FragmentManager => fragmentManager ?? (fragmentManager = new FragmentManager(this));
        public MenuInflater MenuInflater => new MenuInflater();

        public virtual void SetContentView(int layoutResId) => SetContentView(LayoutXml.Inflate(this, layoutResId, null, false, null));
        public void SetContentView(View view) { ContentView = view; }
        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);

        /// <summary>
        /// In this stub, Finish removes the activity from the stack and runs OnDestroy at once.
        /// Android finishes asynchronously and calls onPause, onStop and onDestroy later.
        /// </summary>
        public void Finish() { IsFinishing = true; Os.Finish(this); }
        internal void CreateOptionsMenu()
        {
            var menu = new Menu();
            OptionsMenu = OnCreateOptionsMenu(menu) ? menu : null;
        }

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnDestroy() { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnCreateOptionsMenu(IMenu menu) => false;
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar
    {
        private readonly Android.App.Activity activity;
        internal ActionBar(Android.App.Activity activity) { this.activity = activity; }

        public string Title { get => activity.Title; set => activity.Title = value; }
        public bool IsShowing { get; private set; } = true;
        /// <summary>
        /// Hide only clears IsShowing in this stub, and nothing is laid out. AppCompat removes the
        /// bar from the screen.
        /// </summary>
        public void Hide() => IsShowing = false;
    }

    public class AppCompatActivity : Android.App.Activity
    {
        private ActionBar actionBar;
        public ActionBar SupportActionBar => actionBar ?? (actionBar = new ActionBar(this));
    }
}

namespace Android.Provider
{
    public static class CalendarContract
    {
        public const string ExtraEventBeginTime = "beginTime", ExtraEventEndTime = "endTime";

        public static class Events
        {
            public static readonly Net.Uri ContentUri = Net.Uri.Parse("content://com.android.calendar/events");
        }

        public static class EventsColumns
        {
            public const string Title = "title", EventLocation = "eventLocation";
        }
    }
}
