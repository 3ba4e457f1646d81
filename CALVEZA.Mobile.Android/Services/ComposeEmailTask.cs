/*
 * Builds an Android send intent for an e-mail and shows it through a chooser, so the user picks
 * the mail app. Attachments are not supported, as CanSendAttachments reports.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using CALVEZA.Mobile.Common;

namespace CALVEZA.Mobile.Android.Services
{
    // hands an e-mail to the phone's mail app
    public class ComposeEmailTask : IComposeEmailTask
    {
        private readonly Context context;

        public ComposeEmailTask(Context context) { this.context = context; }

        public bool CanSendAttachments => false;

        public bool CanSendEmail => true;

        public void ComposeEmail(IEnumerable<string> to, IEnumerable<string> cc = null, string subject = null, string body = null, bool isHtml = false,
            IEnumerable<EmailAttachment> attachments = null, string dialogTitle = null)
        {
            var intent = new Intent(Intent.ActionSend);
            intent.SetType(isHtml ? "text/html" : "text/plain");
            // A null recipient list becomes an empty array, and a null subject or body becomes an
            // empty string, so these extras never carry null.
            intent.PutExtra(Intent.ExtraEmail, to?.ToArray() ?? new string[0]);
            if (cc != null) intent.PutExtra(Intent.ExtraCc, cc.ToArray());
            intent.PutExtra(Intent.ExtraSubject, subject ?? string.Empty);
            intent.PutExtra(isHtml ? Intent.ExtraHtmlText : Intent.ExtraText, body ?? string.Empty);
            var chooser = Intent.CreateChooser(intent, dialogTitle ?? "Send e-mail");
            chooser.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(chooser);
        }

        public void ComposeEmail(string to, string cc = null, string subject = null, string body = null, bool isHtml = false, string dialogTitle = null)
        {
            // Wraps the single addresses in one-element arrays. A null cc stays null, so no Cc
            // extra is added, and attachments are passed as null.
            ComposeEmail(new[] { to }, cc == null ? null : new[] { cc }, subject, body, isHtml, null, dialogTitle);
        }
    }
}
