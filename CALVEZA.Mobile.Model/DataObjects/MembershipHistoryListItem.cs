/*
 * One membership history entry with the organisation, status, group, start date and an optional
 * expiry date. The constructor creates an empty Organisation so it starts non-null, and a null
 * ExpiryDate means no expiry date was given.
 */
using System;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class MembershipHistoryListItem
    {
        public MembershipHistoryListItem()
        {
            this.Organisation = new Organisation();
        }

        public Organisation Organisation { get; set; }

        public string Status { get; set; }

        public DateTime EffectiveDate { get; set; }

        public DateTime? ExpiryDate { get; set; }

        public string Group { get; set; }
    }
}
