/*
 * Voting window with its PollingStatus and its start and end times; the times are not nullable, so
 * an unset time reads as DateTime.MinValue.
 */
using CALVEZA.Mobile.Model.Enumerations;
using System;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class Polling
    {
        public PollingStatus Status { get; set; }

        public DateTime Starts { get; set; }

        public DateTime Ends { get; set; }
    }
}
