/*
 * Wraps a modal progress dialog in Message and Visible properties so that busy state and busy text
 * can be bound to it. The dialog can't be cancelled by the user, so only setting Visible to false
 * hides it.
 */
using Android.App;
using Android.Content;

namespace CALVEZA.Mobile.Android.UI
{
    public class BindableProgress
    {
        private readonly ProgressDialog dialog;
        private string message;

        public BindableProgress(Context context, string message)
        {
            dialog = new ProgressDialog(context);
            dialog.SetCancelable(false);
            Message = message;
        }

        public string Message
        {
            get { return message; }
            set { message = value; dialog.SetMessage(value); }
        }

        public bool Visible
        {
            get { return dialog.IsShowing; }
            set { if (value) dialog.Show(); else dialog.Dismiss(); }
        }
    }
}
