/*
 * Email compose contract for each platform; callers can check CanSendEmail and CanSendAttachments
 * before calling ComposeEmail.
 */
using System.Collections.Generic;

namespace CALVEZA.Mobile.Common
{
    /// <summary>
    /// Interface for iOS/Android implementations of showing the platform email UI
    /// </summary>
    public interface IComposeEmailTask
    {
        bool CanSendAttachments { get; }
        bool CanSendEmail { get; }
        /// <summary>
        /// Optional arguments default to null and isHtml to false.
        /// </summary>
        void ComposeEmail(IEnumerable<string> to, IEnumerable<string> cc = null, string subject = null, string body = null, bool isHtml = false, IEnumerable<EmailAttachment> attachments = null, string dialogTitle = null);
        /// <summary>
        /// Takes single addresses and has no attachments parameter.
        /// </summary>
        void ComposeEmail(string to, string cc = null, string subject = null, string body = null, bool isHtml = false, string dialogTitle = null);
    }
}
