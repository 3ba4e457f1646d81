/*
 * Parameter object wrapping a single integer Id.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class ParameterId
    {
        public int Id { get; set; }
    }
}
