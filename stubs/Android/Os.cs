// Stands in for the Android OS itself (activity manager, main looper, resource lookup): the machinery the phone stand-in
// (stubs/Device) drives. Not an Android API; namespace Android.Stub.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android.Stub
{
    // the main thread's message queue: app code runs on it; the device pumps it until the app is idle
    public class MainLooper : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private int operations;

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);
        public override SynchronizationContext CreateCopy() => this;

        // the app's work on other threads: what the looper starts (tasks, awaited reads, timers) carries this mark in its execution
        // context; `working` counts the threads running marked work now (the looper's own thread included while it pumps)
        private static int working;
        private static readonly AsyncLocal<MainLooper> Mark = new AsyncLocal<MainLooper>(e =>
        {
            if ((e.PreviousValue == null) != (e.CurrentValue == null)) Interlocked.Add(ref working, e.CurrentValue != null ? 1 : -1);
        });

        // runs queued work until the app is idle: nothing queued, no HTTP request in flight, none of its work running on another thread,
        // no async void method pending (one waiting for the user, e.g. for the camera, is the user's turn), and so for quietMs.
        // Requests and work on other threads are progress (for up to 30 s without a message); other pending work for pendingMs is idle.
        public void RunUntilIdle(Func<bool> waitingForUser = null, int quietMs = 100, int pendingMs = 5000)
        {
            var old = Current;
            SetSynchronizationContext(this);
            Mark.Value = this;
            try
            {
                DateTime lastItem = DateTime.UtcNow, lastProgress = lastItem, lastBusy = lastItem;
                while (true)
                {
                    if (queue.TryTake(out var item, 10)) { item.Item1(item.Item2); lastItem = lastProgress = lastBusy = DateTime.UtcNow; continue; }
                    var now = DateTime.UtcNow;
                    if (Volatile.Read(ref Http.InFlight) > 0 || Volatile.Read(ref working) > 1)
                    {
                        lastBusy = now;
                        if ((now - lastItem).TotalSeconds < 30) lastProgress = now;
                    }
                    else if (Volatile.Read(ref operations) > 0 && waitingForUser?.Invoke() != true) lastBusy = now;
                    else if ((now - lastBusy).TotalMilliseconds > quietMs) break;
                    if ((now - lastProgress).TotalMilliseconds > pendingMs) break;
                }
            }
            finally { Mark.Value = null; SetSynchronizationContext(old); }
        }
    }

    // the phone's network: counts the HTTP requests in flight (through .NET's HttpHandlerDiagnosticListener)
    internal class Http : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        public static int InFlight;
        static Http() { DiagnosticListener.AllListeners.Subscribe(new Http()); }
        public static void Watch() { }

        public void OnNext(DiagnosticListener listener) { if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this, (name, a, b) => true); }
        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref InFlight);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref InFlight);
        }
        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }

    public static class Os
    {
        public static Assembly App { get; private set; }
        public static MainLooper Looper { get; private set; }
        public static Context ApplicationContext { get; private set; }
        public static readonly List<Activity> Stack = new List<Activity>();
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        public static readonly List<string> Toasts = new List<string>(), Sent = new List<string>();
        public static bool SetupDone;
        private static Activity resumed;
        public static Activity Top => Stack.LastOrDefault();

        public static void Reset(Assembly app)
        {
            Http.Watch();
            App = app;
            Looper = new MainLooper();
            ApplicationContext = new Context();
            Stack.Clear(); Dialogs.Clear(); Toasts.Clear(); Sent.Clear();
            SetupDone = false;
            resumed = null;
            resourceIds = null;
        }

        public static Type Launcher => App.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
            ?? throw new InvalidOperationException("No activity with MainLauncher = true in " + App.GetName().Name);

        public static void StartLauncher() => StartActivity(new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher) .SetComponent(Launcher));

        // startActivity: the activity is created once the caller's work returns, as Android does
        public static void StartActivity(Intent intent)
        {
            var type = intent.Component ?? (intent.Action == Intent.ActionView && intent.Data != null
                ? App.GetTypes().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f =>
                    string.Equals(f.DataScheme, intent.Data.Scheme, StringComparison.OrdinalIgnoreCase)))
                : null);
            if (type == null) { Sent.Add(intent.ToString()); return; }
            Looper.Post(_ => Launch(type, intent), null);
        }

        private static void Launch(Type type, Intent intent)
        {
            var attribute = type.GetCustomAttribute<ActivityAttribute>() ?? new ActivityAttribute();
            var existing = Stack.LastOrDefault(a => a.GetType() == type);
            // singleTask: the activity already running comes back to the top, those above it close
            if (existing != null && attribute.LaunchMode == Content.PM.LaunchMode.SingleTask)
            {
                while (Top != existing) Top.Finish();
                existing.Intent = intent;
                return;
            }
            var top = Top;
            if (top?.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Remove(top);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.Title = attribute.Label ?? "";
            Stack.Add(activity);
            activity.OnCreate(null);
            if (!activity.IsFinishing) activity.CreateOptionsMenu();
            Resume();
        }

        // once the work that changed the stack is done, the top activity (if it changed) resumes: after its OnCreate, or when those above it closed
        private static void Resume() => Looper.Post(_ =>
        {
            if (Top == null || Top == resumed) return;
            resumed = Top;
            resumed.OnResume();
        }, null);

        internal static void Finish(Activity activity)
        {
            if (Stack.Contains(activity)) Remove(activity);
        }

        private static void Remove(Activity activity)
        {
            Stack.Remove(activity);
            Dialogs.RemoveAll(d => d.Context == activity);
            activity.OnDestroy();
            Resume();
        }

        // ---- resources of the app: the Resource class and the embedded Resources/**
        private static Dictionary<int, (string kind, string name)> resourceIds;

        public static Type ResourceClass => App.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null)
            ?? throw new InvalidOperationException("No Resource class (with a nested Id class) in " + App.GetName().Name);

        public static (string kind, string name) ResourceName(int id)
        {
            if (resourceIds == null)
            {
                resourceIds = new Dictionary<int, (string, string)>();
                foreach (var kind in ResourceClass.GetNestedTypes())
                    foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        resourceIds[(int)field.GetValue(null)] = (kind.Name, field.Name);
            }
            return resourceIds.TryGetValue(id, out var name) ? name : (null, null);
        }

        public static int ResourceId(string kind, string name)
        {
            var field = ResourceClass.GetNestedTypes().FirstOrDefault(t => string.Equals(t.Name, kind, StringComparison.OrdinalIgnoreCase))?.GetField(name);
            return field != null ? (int)field.GetValue(null) : throw new InvalidOperationException("No Resource." + kind + "." + name);
        }

        public static string IdName(int id) => id == 0 ? null : ResourceName(id).name ?? id.ToString();

        // Resources/<folder>/<name>.<ext> embedded in the app assembly
        public static XElement Xml(string folder, int id, string extension)
        {
            var name = ResourceName(id).name ?? throw new InvalidOperationException("No resource with id " + id);
            var resource = App.GetManifestResourceNames().FirstOrDefault(r => r.EndsWith("." + folder + "." + name + "." + extension, StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException("Resources/" + folder + "/" + name + "." + extension + " is not embedded in " + App.GetName().Name);
            using (var stream = App.GetManifestResourceStream(resource)) return XElement.Load(stream);
        }

        // "@string/x" -> the value of <string name="x"> in Resources/values/*.xml; other text unchanged
        public static string Text(string value)
        {
            if (value == null || !value.StartsWith("@string/")) return value;
            var name = value.Substring(8);
            foreach (var resource in App.GetManifestResourceNames().Where(r => r.IndexOf(".values.", StringComparison.OrdinalIgnoreCase) >= 0 && r.EndsWith(".xml")))
                using (var stream = App.GetManifestResourceStream(resource))
                {
                    var found = XElement.Load(stream).Elements("string").FirstOrDefault(e => (string)e.Attribute("name") == name);
                    if (found != null) return found.Value.Replace("\\'", "'").Replace("\\n", "\n");
                }
            return value;
        }
    }
}
