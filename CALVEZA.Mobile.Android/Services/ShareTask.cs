/*
 * Sends plain text to the system share chooser, with a subject when one is given.
 */
using Android.Content;
using CALVEZA.Mobile.Common;

namespace CALVEZA.Mobile.Android.Services
{
    // shares text through the phone's share sheet
    public class ShareTask : IShareTask
    {
        private readonly Context context;

        public ShareTask(Context context) { this.context = context; }

        public void ShareLink(string title, string message, string link)
        {
            // The message and the link are joined by one space, so "See this" and link L give "See
            // this L". An empty or null message sends the link alone.
            Share(title, string.IsNullOrEmpty(message) ? link : message + " " + link);
        }

        public void ShareShort(string message)
        {
            Share(null, message);
        }

        private void Share(string subject, string text)
        {
            var intent = new Intent(Intent.ActionSend);
            intent.SetType("text/plain");
            // No subject extra is added when subject is null, which is the case for ShareShort.
            if (subject != null) intent.PutExtra(Intent.ExtraSubject, subject);
            intent.PutExtra(Intent.ExtraText, text);
            var chooser = Intent.CreateChooser(intent, "Share");
            chooser.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(chooser);
        }
    }
}
