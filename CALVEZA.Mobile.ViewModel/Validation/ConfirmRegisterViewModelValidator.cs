/*
 * Requires a PIN and a confirmation PIN and checks that the two match. Both required rules use the
 * same registration message.
 */
using FluentValidation;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.ViewModel.Validation
{
    public class ConfirmRegisterViewModelValidator : AbstractValidator<ConfirmRegisterViewModel>
    {
        public ConfirmRegisterViewModelValidator()
        {
            RuleFor(model => model.Pin)
                .NotEmpty()
                .WithMessage(AppResources.Registration_Pin_NotEmpty);

            RuleFor(model => model.ConfirmPin)
                .NotEmpty()
                .WithMessage(AppResources.Registration_Pin_NotEmpty);

            // The When guard skips the match check while ConfirmPin is null or empty. Pin "1234"
            // with ConfirmPin "" reports only the not-empty message, while ConfirmPin "12" reports
            // only the mismatch.
            RuleFor(model => model.ConfirmPin)
                .Equal(model => model.Pin)
                .WithMessage(AppResources.Registration_ConfirmPin_MustMatch)
                .When(model => !string.IsNullOrEmpty(model.ConfirmPin));
        }
    }
}
