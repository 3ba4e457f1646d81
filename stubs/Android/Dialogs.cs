// Stands in for Mono.Android's dialogs and fragments (Android.App: Dialog, AlertDialog, ProgressDialog, DatePickerDialog, Fragment,
// DialogFragment, FragmentManager; AppCompat's AlertDialog): a shown dialog sits on the screen until dismissed.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Stub;
using Android.Views;
using Android.Widget;

namespace Android.Content
{
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.App
{
    public class Dialog
    {
        public Dialog(Context context) { Context = context; }
        public Context Context { get; }
        public string Title { get; set; }
        public bool Cancelable { get; set; } = true;
        public View Content { get; private set; }
        public bool IsShowing => Os.Dialogs.Contains(this);
        public List<(string text, Action action)> Buttons { get; } = new List<(string, Action)>();
        public event EventHandler DismissEvent;

        public void SetTitle(string title) => Title = title;
        public void SetCancelable(bool cancelable) => Cancelable = cancelable;
        public void SetContentView(View view) => Content = view;
        public void SetContentView(int layoutResId) => Content = new LayoutInflater(Context).Inflate(layoutResId, null);
        public virtual void Show() { if (!IsShowing) Os.Dialogs.Add(this); }
        public void Hide() => Os.Dialogs.Remove(this);
        public void Dismiss() { if (Os.Dialogs.Remove(this)) DismissEvent?.Invoke(this, EventArgs.Empty); }
        public void Cancel() => Dismiss();

        // a tap on one of its buttons: the dialog closes, then the button's handler runs
        public void Tap(int index) { var action = Buttons[index].action; Dismiss(); action?.Invoke(); }
    }

    public class AlertDialog : Dialog
    {
        public AlertDialog(Context context) : base(context) { }
        public string Message { get; set; }
        public void SetMessage(string message) => Message = message;

        public class Builder
        {
            private readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder(Context context, int themeResId) : this(context) { }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetCancelable(bool cancelable) { dialog.Cancelable = cancelable; return this; }
            public Builder SetView(View view) { dialog.SetContentView(view); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, handler, -1);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, handler, -2);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, handler, -3);
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }

            private Builder Button(string text, EventHandler<DialogClickEventArgs> handler, int which)
            {
                dialog.Buttons.Add((text, () => handler?.Invoke(dialog, new DialogClickEventArgs(which))));
                return this;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public bool Indeterminate { get; set; } = true;
        public void SetProgressStyle(int style) { }

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate = true, bool cancelable = false)
        {
            var dialog = new ProgressDialog(context) { Title = title, Message = message, Cancelable = cancelable };
            dialog.Show();
            return dialog;
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DateTime date) { Date = date; }
            public DateTime Date { get; }
            public int Year => Date.Year;
            public int MonthOfYear => Date.Month - 1;
            public int DayOfMonth => Date.Day;
        }

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
            Buttons.Add(("OK", () => { callBack?.Invoke(this, new DateSetEventArgs(DatePicker.DateTime)); DateSet?.Invoke(this, new DateSetEventArgs(DatePicker.DateTime)); }));
            Buttons.Add(("Cancel", null));
        }

        public DatePicker DatePicker { get; }
        public event EventHandler<DateSetEventArgs> DateSet;
        public void UpdateDate(int year, int monthOfYear, int dayOfMonth) => DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
    }

    public class Fragment
    {
        public Activity Activity { get; internal set; }
        public Context Context => Activity;
        public View View { get; internal set; }
        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public bool IsAdded => Activity != null;
        public FragmentManager FragmentManager => Activity?.FragmentManager;

        public virtual void OnAttach(Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnResume() { }
        public virtual void OnDestroy() { }

        internal void Attach(Activity activity, ViewGroup container)
        {
            Activity = activity;
            OnAttach(activity);
            OnCreate(null);
            View = OnCreateView(new LayoutInflater(activity), container, null);
            if (View != null) { container?.AddView(View); OnViewCreated(View, null); }
            OnActivityCreated(null);
            OnResume();
        }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = new Dialog(Activity);
            dialog.SetContentView(OnCreateView(new LayoutInflater(Activity), null, null));
            return dialog;
        }

        public void Show(FragmentManager manager, string tag)
        {
            Tag = tag;
            Activity = manager.Activity;
            OnAttach(Activity);
            OnCreate(null);
            Dialog = OnCreateDialog(null);
            Dialog.Cancelable = Cancelable;
            Dialog.Show();
            OnResume();
        }

        public void Dismiss() => Dialog?.Dismiss();
    }

    public class FragmentManager
    {
        internal FragmentManager(Activity activity) { Activity = activity; }
        internal Activity Activity { get; }
        internal readonly List<Fragment> Fragments = new List<Fragment>();
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentByTag(string tag) => Fragments.Find(f => f.Tag == tag);
    }

    // the changes apply on Commit
    public class FragmentTransaction
    {
        private readonly FragmentManager manager;
        private readonly List<Action> changes = new List<Action>();
        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            changes.Add(() =>
            {
                fragment.Tag = tag;
                manager.Fragments.Add(fragment);
                fragment.Attach(manager.Activity, manager.Activity.FindViewById<ViewGroup>(containerViewId)
                    ?? throw new InvalidOperationException("No view group with id " + Os.IdName(containerViewId) + " for the fragment"));
            });
            return this;
        }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            changes.Add(() =>
            {
                foreach (var old in manager.Fragments.FindAll(f => f.View?.Parent?.Id == containerViewId)) Detach(old);
            });
            return Add(containerViewId, fragment, tag);
        }
        public FragmentTransaction Remove(Fragment fragment) { changes.Add(() => Detach(fragment)); return this; }
        public int Commit() { changes.ForEach(c => c()); changes.Clear(); return 0; }

        private void Detach(Fragment fragment)
        {
            manager.Fragments.Remove(fragment);
            fragment.View?.Parent?.RemoveView(fragment.View);
            fragment.OnDestroy();
        }
    }
}

namespace Android.Support.V7.App
{
    public class AlertDialog : Android.App.AlertDialog
    {
        public AlertDialog(Android.Content.Context context) : base(context) { }

        public new class Builder : Android.App.AlertDialog.Builder
        {
            public Builder(Android.Content.Context context) : base(context) { }
            public Builder(Android.Content.Context context, int themeResId) : base(context, themeResId) { }
        }
    }
}
