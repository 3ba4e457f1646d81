/*
 * Analytics and error logging contract keyed to a user and the page views they visit.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace CALVEZA.Mobile.Common.Log
{
   public interface ILog
   {
      void Identify(Guid userKey, Dictionary<string, string> extraData);

      void AppendPageView(string viewModelType);

      void AppendPageView(string viewModelType, Dictionary<string, string> extraData);

      /// <summary>
      /// The compiler fills caller with the calling member's name when it is omitted.
      /// </summary>
      void AppendException(Exception exception, [CallerMemberName] string caller = null);

      void AppendException(Exception exception, Dictionary<string, string> extraData, [CallerMemberName] string caller = null);
   }
}
