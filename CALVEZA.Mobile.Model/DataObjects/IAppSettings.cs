/*
 * Holds the base address of the REST API that GetApi hands to the web service.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public interface IAppSettings
    {
        string RestfulApiUri { get; set; }
    }
}
