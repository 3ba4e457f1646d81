/*
 * Requires a non-empty ValidationCode on the verify view model, and reports the fixed message when
 * it is null or empty.
 */
using FluentValidation;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.ViewModel.Validation
{
    public class VerifyViewModelValidator : AbstractValidator<VerifyViewModel>
    {
        public VerifyViewModelValidator()
        {
            this.RuleFor(model => model.ValidationCode).NotEmpty().WithMessage("The Validation Code must be provided.");
        }
    }
}
