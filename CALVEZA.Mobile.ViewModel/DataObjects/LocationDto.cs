/*
 * Location fields alone: a description, a decimal distance, double latitude and longitude, and
 * HasDistance and HasLocation flags.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class LocationDto
    {
        public string Description { get; set; }
        public decimal Distance { get; set; }
        public bool HasDistance { get; set; }
        public bool HasLocation { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
