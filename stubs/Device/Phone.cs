// Stands in for the phone: starts the app's launcher activity on the Android stand-in, takes the user's input (tap, type, item, back,
// menu), what the system hands the app (deep links, the camera's scan, the location, a push token) and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Acr.MvvmCross.Plugins.BarCodeScanner;
using Android.App;
using Android.Content;
using Android.Stub;
using AppCompatActivity = Android.Support.V7.App.AppCompatActivity;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.Plugins.Location;

namespace Device
{
    public class Phone
    {
        private readonly Dictionary<string, object> names = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        // a fresh app: storage in deviceDir when given (else CALVEZA_DEVICE_DIR), the launcher started
        public Phone(string deviceDir = null, Assembly app = null)
        {
            if (deviceDir != null) Environment.SetEnvironmentVariable("CALVEZA_DEVICE_DIR", deviceDir);
            Mvx.ClearAll();
            Os.Reset(app ?? Assembly.Load("CALVEZA.Mobile.Android"));
            Run(Os.StartLauncher);
        }

        public string Screen => Render();

        // what the app handed to other apps during the last command
        public IReadOnlyList<string> Sent => Os.Sent.ToList();

        public string Do(string command)
        {
            Os.Toasts.Clear();
            Os.Sent.Clear();
            Run(() => Execute(command.Trim()));
            return Screen;
        }

        // app code runs on the main looper until the app is idle (a wait for the camera is the user's turn)
        private static void Run(Action action)
        {
            Os.Looper.Post(_ => action(), null);
            Os.Looper.RunUntilIdle(() => Mvx.CanResolve<IBarCodeService>() && (Mvx.Resolve<IBarCodeService>() as BarCodeService)?.Reading == true);
        }

        private void Execute(string command)
        {
            var verb = command.Split(' ')[0].ToLowerInvariant();
            var rest = command.Length > verb.Length ? command.Substring(verb.Length).Trim() : "";
            var args = rest.Split(new[] { ' ' }, 2);
            switch (verb)
            {
                case "tap":
                    var target = Find(rest);
                    if (target is Action button) button();
                    else if (target is View view) { if (!view.Enabled) throw new InvalidOperationException(rest + " is disabled"); view.PerformClick(); }
                    break;
                case "type":
                    var field = Find(args[0]);
                    var text = args.Length > 1 ? args[1] : "";
                    if (field is EditText edit && edit.Enabled) edit.Text = text;
                    else throw new InvalidOperationException(args[0] + " is not a field to type into");
                    break;
                case "item":
                    var list = Find(args[0]);
                    var choice = args.Length > 1 ? args[1] : "";
                    if (list is MvxListView listView) listView.TapItem(Index(choice, listView.Adapter.Count, i => Line(listView.Adapter.GetView(i, null, listView))));
                    else if (list is MvxSpinner spinner) spinner.Select(Index(choice, spinner.Adapter.Count, i => Line(spinner.Adapter.GetView(i, null, null))));
                    else if (list is WebView web) web.TapLink(Index(choice, web.Links.Count, i => web.Links[i]));
                    else throw new InvalidOperationException(args[0] + " is not a list");
                    break;
                case "back":
                    var dialog = TopDialog;
                    if (dialog != null) { if (dialog.Cancelable) dialog.Cancel(); }
                    else Os.Top?.OnBackPressed();
                    break;
                case "menu":
                    var activity = Os.Top ?? throw new InvalidOperationException("no app on screen");
                    var item = (activity.OptionsMenu as Menu)?.Items.FirstOrDefault(i => i.IsVisible && string.Equals(Os.IdName(i.ItemId), rest, StringComparison.OrdinalIgnoreCase))
                        ?? throw new InvalidOperationException("no menu item " + rest);
                    item.Listener?.OnMenuItemClick(item);
                    break;
                case "open":
                    Os.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(rest)));
                    break;
                case "scan":
                    if (!(Mvx.Resolve<IBarCodeService>() as BarCodeService).Scan(rest)) throw new InvalidOperationException("the camera is not reading");
                    break;
                case "location":
                    (Mvx.Resolve<IMvxLocationWatcher>() as MvxLocationWatcher).SendLocation(new MvxGeoLocation
                    {
                        Coordinates = new MvxCoordinates { Latitude = double.Parse(args[0], CultureInfo.InvariantCulture), Longitude = double.Parse(args[1], CultureInfo.InvariantCulture) }
                    });
                    break;
                case "push":
                    var push = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("CALVEZA.Mobile.ViewModel.IPushRegistrationService")).First(t => t != null);
                    push.GetMethod("RegisterDevice").Invoke(Mvx.Resolve(push), new object[] { rest });
                    break;
                case "start":
                    if (Os.Top == null) Os.StartLauncher();
                    break;
                default:
                    throw new InvalidOperationException("unknown command " + verb);
            }
        }

        // row N (from 1) or the row showing that text
        private static int Index(string choice, int count, Func<int, string> text)
        {
            if (int.TryParse(choice, out var n) && n >= 1 && n <= count) return n - 1;
            for (var i = 0; i < count; i++) if (text(i).IndexOf(choice, StringComparison.OrdinalIgnoreCase) >= 0) return i;
            throw new InvalidOperationException("no row " + choice);
        }

        private object Find(string name)
        {
            Render();
            return names.TryGetValue(name, out var found) ? found : throw new InvalidOperationException("nothing named " + name + " on the screen");
        }

        private static Dialog TopDialog => Os.Dialogs.LastOrDefault(d => d.Context == Os.Top || !(d.Context is Activity));

        // ---- the screen as text
        private string Render()
        {
            names.Clear();
            var screen = new StringBuilder();
            var top = Os.Top;
            if (top == null) screen.AppendLine("(home screen: the app is not on screen)");
            else
            {
                var bar = (top as AppCompatActivity)?.SupportActionBar;
                screen.AppendLine("== " + top.GetType().Name + (bar?.IsShowing != false && !string.IsNullOrEmpty(top.Title) ? ": " + top.Title : "") + " ==");
                var activityNames = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                Show(top.ContentView, "", "", screen, activityNames);
                var items = (top.OptionsMenu as Menu)?.Items.Where(i => i.IsVisible).Select(i => Os.IdName(i.ItemId) + " (" + i.TitleFormatted + ")").ToList() ?? new List<string>();
                if (items.Count > 0) screen.AppendLine("menu: " + string.Join(", ", items));
                var dialogs = Os.Dialogs.Where(d => d.Context == top || !(d.Context is Activity)).ToList();
                foreach (var dialog in dialogs) ShowDialog(dialog, screen);
                if (dialogs.Count == 0) foreach (var pair in activityNames) names[pair.Key] = pair.Value;
            }
            foreach (var toast in Os.Toasts) screen.AppendLine("toast: " + toast);
            foreach (var intent in Os.Sent) screen.AppendLine("sent: " + intent);
            return screen.ToString().TrimEnd();
        }

        private void ShowDialog(Dialog dialog, StringBuilder screen)
        {
            if (dialog is ProgressDialog progress) { screen.AppendLine("busy: " + progress.Message); return; }
            screen.AppendLine("dialog: " + string.Join(" - ", new[] { dialog.Title, (dialog as AlertDialog)?.Message }.Where(s => !string.IsNullOrEmpty(s))));
            foreach (var (text, action) in dialog.Buttons)
            {
                names[text] = (Action)(() => dialog.Tap(dialog.Buttons.FindIndex(b => b.text == text)));
            }
            if (dialog.Buttons.Count > 0) screen.AppendLine("  " + string.Join(" ", dialog.Buttons.Select(b => "<" + b.text + ">")));
        }

        private static string Flat(string text) => (text ?? "").Replace("\r", "").Replace("\n", " / ").Trim();

        // one row of a list or spinner on one line
        private static string Line(View row)
        {
            var lines = new StringBuilder();
            Show(row, "", "", lines, new Dictionary<string, object>());
            return string.Join(" | ", lines.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).Select(l => l.StartsWith("- ") ? l.Substring(2) : l));
        }

        private static void Show(View view, string indent, string suffix, StringBuilder screen, Dictionary<string, object> names)
        {
            if (view == null || view.Visibility != ViewStates.Visible) return;
            var id = Os.IdName(view.Id);
            var name = id == null ? null : id + suffix;
            if (name != null && !names.ContainsKey(name)) names[name] = view;
            if (name == null && view.Clickable && view is TextView tappable && tappable.Text.Length > 0 && !names.ContainsKey(Flat(tappable.Text))) names[Flat(tappable.Text)] = view;
            var label = name != null ? name + ": " : "- ";
            var off = (view.Enabled ? "" : " (disabled)") + (view is TextView { Error: { Length: > 0 } } failed ? " [error: " + Flat(failed.Error) + "]" : "");
            switch (view)
            {
                case MvxListView list:
                    screen.AppendLine(indent + label + "list (" + list.ChildCount + ")");
                    for (var i = 0; i < list.ChildCount; i++)
                    {
                        var rows = new StringBuilder();
                        Show(list.GetChildAt(i), "", "#" + (i + 1), rows, names);
                        var lines = rows.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).Select(l => l.StartsWith("- ") ? l.Substring(2) : l).ToList();
                        screen.AppendLine(indent + "  " + (i + 1) + ". " + string.Join("\n" + indent + "     ", lines));
                    }
                    return;
                case MvxSpinner spinner:
                    var options = Enumerable.Range(0, spinner.Adapter.Count).Select(i => (i + 1) + " " + Line(spinner.Adapter.GetView(i, null, null))).ToList();
                    var selected = spinner.SelectedItem == null ? "" : Line(spinner.Adapter.GetView(spinner.Adapter.ItemsSource.Cast<object>().ToList().IndexOf(spinner.SelectedItem) is var at && at >= 0 ? at : 0, null, null));
                    screen.AppendLine(indent + label + "<" + selected + "> options: " + string.Join(", ", options.Take(12)) + (options.Count > 12 ? ", ... (" + options.Count + ")" : "") + off);
                    return;
                case WebView web:
                    screen.AppendLine(indent + label + "web " + (web.Url ?? "") + " " + Flat(web.Text));
                    for (var i = 0; i < web.Links.Count; i++) screen.AppendLine(indent + "  link " + (i + 1) + ": " + web.Links[i]);
                    return;
                case EditText edit:
                    screen.AppendLine(indent + label + "[" + (edit.Password ? new string('*', edit.Text.Length) : Flat(edit.Text)) + "]"
                        + (edit.Text.Length == 0 && !string.IsNullOrEmpty(edit.Hint) ? " " + Flat(edit.Hint) : "") + off);
                    return;
                case CompoundButton check:
                    screen.AppendLine(indent + label + (check.Checked ? "[x] " : "[ ] ") + Flat(check.Text) + off);
                    return;
                case Button button:
                    screen.AppendLine(indent + label + "<" + Flat(button.Text) + ">" + off);
                    return;
                case TextView text:
                    if (text.Text.Length > 0 || text.Clickable || off.Length > 0) screen.AppendLine(indent + label + (text.Clickable ? "<" + Flat(text.Text) + ">" : Flat(text.Text)) + off);
                    return;
                case ViewGroup group:
                    if (view.Clickable) screen.AppendLine(indent + label + "<tap>" + off);
                    foreach (var child in group.Children) Show(child, indent, suffix, screen, names);
                    return;
                default:
                    if (view.Clickable) screen.AppendLine(indent + label + "<tap>" + off);
                    return;
            }
        }
    }
}
