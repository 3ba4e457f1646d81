/*
 * Opens the device calendar's insert screen with the begin time, end time, title and location
 * already filled in. The user then saves or discards the event there.
 */
using System;
using Android.Content;
using Android.Provider;
using CALVEZA.Mobile.Common;

namespace CALVEZA.Mobile.Android.Services
{
    // opens the phone's calendar with a new event filled in
    public class CalendarTask : ICalendarTask
    {
        private readonly Context context;

        public CalendarTask(Context context) { this.context = context; }

        public void LaunchCreateNewEvent(DateTime start, DateTime end, string title, string locationDescription)
        {
            var intent = new Intent(Intent.ActionInsert, CalendarContract.Events.ContentUri);
            // Times are sent as Unix milliseconds. A DateTime whose Kind is Utc keeps its instant,
            // and any other Kind is read as local time, so one second after the epoch in UTC gives
            // 1000.
            intent.PutExtra(CalendarContract.ExtraEventBeginTime, new DateTimeOffset(start).ToUnixTimeMilliseconds());
            intent.PutExtra(CalendarContract.ExtraEventEndTime, new DateTimeOffset(end).ToUnixTimeMilliseconds());
            intent.PutExtra(CalendarContract.EventsColumns.Title, title);
            intent.PutExtra(CalendarContract.EventsColumns.EventLocation, locationDescription);
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }
    }
}
