/*
 * Platform sharing of a titled link or a short message.
 */
namespace CALVEZA.Mobile.Common
{
    public interface IShareTask
    {
        void ShareLink(string title, string message, string link);
        void ShareShort(string message);
    }
}
