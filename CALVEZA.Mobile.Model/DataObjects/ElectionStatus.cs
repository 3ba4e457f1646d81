/*
 * Pairs an ElectionStatusValue with a message string; Value holds the enum's zero member until it
 * is set.
 */
using CALVEZA.Mobile.Model.Enumerations;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ElectionStatus
    {
        public ElectionStatusValue Value { get; set; }

        public string Message { get; set; }
    }
}
