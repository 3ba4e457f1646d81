/*
 * Declares an empty class that holds no data and has no behaviour.
 */
namespace CALVEZA.Mobile.Common
{
    public class EmailAttachment
    {
    }
}
