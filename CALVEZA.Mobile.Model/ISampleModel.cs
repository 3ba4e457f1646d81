/*
 * Marker interface that adds nothing to IModelBase; SampleModel implements it.
 */
namespace CALVEZA.Mobile.Model
{
    public interface ISampleModel : IModelBase
    {
    }
}
