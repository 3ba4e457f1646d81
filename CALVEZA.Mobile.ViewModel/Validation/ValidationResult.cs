/*
 * Immutable validation outcome: a validity flag plus the errors behind it.
 */
using System.Collections.Generic;

namespace CALVEZA.Mobile.ViewModel.Validation
{
    public class ValidationResult
    {
        public ValidationResult(bool isValid, IEnumerable<ValidationError> errors)
        {
            IsValid = isValid;
            Errors = errors;
        }

        /// <summary>
        /// Lets callers pass errors inline; passing none gives an empty array rather than null.
        /// </summary>
        public ValidationResult(bool isValid, params ValidationError[] errors)
            : this(isValid, (IEnumerable<ValidationError>)errors)
        {
        }

        public IEnumerable<ValidationError> Errors { get; private set; }

        public bool IsValid { get; private set; }
    }
}
