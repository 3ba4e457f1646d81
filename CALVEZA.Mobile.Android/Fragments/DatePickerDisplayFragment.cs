/*
 * A fragment whose text box shows FragmentDate as yyyy-MM-dd. Edits that parse exactly update
 * FragmentDate and raise FragmentDateTimeChanged, so a host sets the date before the view is
 * created.
 */
using System;
using System.Globalization;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace CALVEZA.Mobile.Android.Fragments
{
    // shows a date; the date typed (yyyy-MM-dd) becomes FragmentDate
    public class DatePickerDisplayFragment : Fragment
    {
        public DateTime FragmentDate { get; set; }

        public event EventHandler FragmentDateTimeChanged;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_date, container, false);
            var date = view.FindViewById<EditText>(Resource.Id.fragmentDate);
            // The text is filled in before the handler is attached, so this first fill raises no
            // change event.
            date.Text = FragmentDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            date.TextChanged += (sender, e) =>
            {
                DateTime value;
                // Half-typed or malformed text fails the exact parse and is ignored, which leaves
                // the last valid date in place.
                if (!DateTime.TryParseExact(date.Text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out value)) return;
                FragmentDate = value;
                FragmentDateTimeChanged?.Invoke(this, EventArgs.Empty);
            };
            return view;
        }
    }
}
