// Stands in for Mono.Android's dialogs and fragments (Android.App: Dialog, AlertDialog, ProgressDialog, Fragment, FragmentManager;
// AppCompat's AlertDialog): a shown dialog sits on the screen until dismissed.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Stub;
using Android.Views;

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
        public bool IsShowing => Os.Dialogs.Contains(this);
        public List<(string text, Action action)> Buttons { get; } = new List<(string, Action)>();

        public void SetCancelable(bool cancelable) => Cancelable = cancelable;
        public void Show() { if (!IsShowing) Os.Dialogs.Add(this); }
        public void Hide() => Os.Dialogs.Remove(this);
        public void Dismiss() => Hide();
        public void Cancel() => Hide();

        // a tap on one of its buttons: the dialog closes, then the button's handler runs
        public void Tap(int index) { Hide(); Buttons[index].action?.Invoke(); }
    }

    public class AlertDialog : Dialog
    {
        public AlertDialog(Context context) : base(context) { }
        public string Message { get; set; }
        public void SetMessage(string message) => Message = message;

        public class Builder
        {
            private readonly AlertDialog dialog;
            /// <summary>
            /// The theme id is ignored in this stub, whereas Android's AlertDialog.Builder applies
            /// that theme to the dialog it builds.
            /// </summary>
            public Builder(Context context, int themeResId) { dialog = new AlertDialog(context); }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetCancelable(bool cancelable) { dialog.Cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, handler, -1);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, handler, -2);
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
    }

    public class Fragment
    {
        public Activity Activity { get; private set; }
        public View View { get; private set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        internal void Attach(Activity activity, ViewGroup container)
        {
            Activity = activity;
            View = OnCreateView(new LayoutInflater(activity), container, null);
            if (View != null) container.AddView(View);
        }
    }

    public class FragmentManager
    {
        internal FragmentManager(Activity activity) { Activity = activity; }
        internal Activity Activity { get; }
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
    }

    // the changes apply on Commit
    public class FragmentTransaction
    {
        private readonly FragmentManager manager;
        private readonly List<Action> changes = new List<Action>();
        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            changes.Add(() => fragment.Attach(manager.Activity, manager.Activity.FindViewById<ViewGroup>(containerViewId)
                ?? throw new InvalidOperationException("No view group with id " + Os.IdName(containerViewId) + " for the fragment")));
            return this;
        }

        /// <summary>
        /// In this stub the queued changes run at once and 0 is returned. Android's commit instead
        /// schedules them on the main thread and returns a back-stack id, or a negative number when
        /// the transaction is not on the back stack.
        /// </summary>
        public int Commit() { changes.ForEach(c => c()); changes.Clear(); return 0; }
    }
}

namespace Android.Support.V7.App
{
    public class AlertDialog : Android.App.AlertDialog
    {
        public AlertDialog(Android.Content.Context context) : base(context) { }

        public new class Builder : Android.App.AlertDialog.Builder
        {
            public Builder(Android.Content.Context context, int themeResId) : base(context, themeResId) { }
        }
    }
}
