/*
 * Parameter object wrapping a single string ParameterValue.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class ParameterString
    {
        public string ParameterValue { get; set; }
    }
}
