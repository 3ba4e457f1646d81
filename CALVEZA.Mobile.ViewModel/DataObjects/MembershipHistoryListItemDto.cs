/*
 * Plain data for a membership history row. ExpiryDate is nullable while EffectiveDate is not, and
 * Status is free text.
 */
using System;

namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class MembershipHistoryListItemDto
    {
        public DateTime EffectiveDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string GroupName { get; set; }
        public int Id { get; set; }
        public string OrganisationName { get; set; }
        public string Status { get; set; }
    }
}
