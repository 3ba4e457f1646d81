/*
 * Platform hook that opens a prefilled new calendar event.
 */
using System;

namespace CALVEZA.Mobile.Common
{
    public interface ICalendarTask
    {
        void LaunchCreateNewEvent(DateTime start, DateTime end, string title, string locationDescription);
    }
}
