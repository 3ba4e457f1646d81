/*
 * Lists voter status values, with None as the first, zero value.
 */
namespace CALVEZA.Mobile.Model.Enumerations
{
    public enum VoterStatusType
    {
        None,

        Eligible,

        NotEligible,

        AlreadyVoted,

        AssistedStaff,
    }
}
