/*
 * A voter's status type with a description and an optional vote date that stays null when no date
 * is recorded.
 */
using CALVEZA.Mobile.Model.Enumerations;
using System;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class VoterStatus
    {
        public VoterStatusType Status { get; set; }

        public string Description { get; set; }

        public DateTime? VoteDate { get; set; }
    }
}
