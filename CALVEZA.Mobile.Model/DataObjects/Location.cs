/*
 * Place description with optional coordinates and distance; each number is nullable, so missing
 * data stays null instead of reading as zero.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class Location
    {

        public string Description { get; set; }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public decimal? Distance { get; set; }
    }
}
