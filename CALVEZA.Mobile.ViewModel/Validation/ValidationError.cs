/*
 * Immutable pair of a property name and its error message, set once in the constructor, describing
 * one validation failure.
 */
namespace CALVEZA.Mobile.ViewModel.Validation
{
    public class ValidationError
    {
        public ValidationError(string propertyName, string errorMessage)
        {
            PropertyName = propertyName;
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; private set; }

        public string PropertyName { get; private set; }
    }
}
