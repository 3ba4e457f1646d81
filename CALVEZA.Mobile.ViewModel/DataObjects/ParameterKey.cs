/*
 * Parameter object: a string Key plus a ForceRefresh flag.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class ParameterKey
    {
        public bool ForceRefresh { get; set; }
        public string Key { get; set; }
    }
}
