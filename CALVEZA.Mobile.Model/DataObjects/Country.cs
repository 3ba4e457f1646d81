/*
 * Pairs a country code with its name.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class Country
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
