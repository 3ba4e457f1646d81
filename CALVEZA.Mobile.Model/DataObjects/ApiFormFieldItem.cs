/*
 * Describes one form field: its raw and typed names, display label, hint text and whether it is
 * shown.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ApiFormFieldItem
    {
        public string Name { get; set; }

        public string Label { get; set; }

        public string Hint { get; set; }

        public bool Visible { get; set; }

        public ApiSettings.FormFields TypedName { get; set; }
    }
}
