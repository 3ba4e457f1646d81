/*
 * Writes log entries as single lines to standard error. Each line holds the local time, a kind
 * (Identify, PageView or Exception) and the text, plus any extra key=value pairs. The shorter
 * overloads pass null extras, which add nothing to the line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CALVEZA.Mobile.Common.Log
{
    public class LogDefault : ILog
    {
        public void Identify(Guid userKey, Dictionary<string, string> extraData)
        {
            Write("Identify", userKey + Extra(extraData));
        }

        public void AppendPageView(string viewModelType)
        {
            AppendPageView(viewModelType, null);
        }

        public void AppendPageView(string viewModelType, Dictionary<string, string> extraData)
        {
            Write("PageView", viewModelType + Extra(extraData));
        }

        public void AppendException(Exception exception, [CallerMemberName] string caller = null)
        {
            // The caller is forwarded explicitly; otherwise the inner overload would fill in its
            // own name, AppendException, instead of the original caller's.
            AppendException(exception, null, caller);
        }

        public void AppendException(Exception exception, Dictionary<string, string> extraData, [CallerMemberName] string caller = null)
        {
            Write("Exception", caller + ": " + exception.GetType().Name + ": " + exception.Message + Extra(extraData));
        }

        private static string Extra(Dictionary<string, string> extraData)
        {
            // For example, {a=1, b=2} becomes " a=1, b=2" with a leading space, and the pairs come
            // in the dictionary's enumeration order.
            return extraData == null ? string.Empty : " " + string.Join(", ", extraData.Select(x => x.Key + "=" + x.Value));
        }

        private static void Write(string kind, string text)
        {
            Console.Error.WriteLine("[{0:HH:mm:ss}] {1} {2}", DateTime.Now, kind, text);
        }
    }
}
