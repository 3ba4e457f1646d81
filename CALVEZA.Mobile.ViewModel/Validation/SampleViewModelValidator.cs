/*
 * Requires the sample view model's Pin to be greater than zero, so zero or a negative value
 * produces the fixed error message.
 */
using FluentValidation;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.ViewModel.Validation
{
    public class SampleViewModelValidator : AbstractValidator<SampleViewModel>
    {
        public SampleViewModelValidator()
        {
            RuleFor(model => model.Pin).GreaterThan(0).WithMessage("The PIN must be a positive number greater than 0.");
        }
    }
}
