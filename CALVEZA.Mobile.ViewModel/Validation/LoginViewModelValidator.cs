/*
 * Requires only that the login PIN is non-empty. No length or digit rule applies, so any non-empty
 * text passes.
 */
using FluentValidation;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.ViewModel.Validation
{
    public class LoginViewModelValidator : AbstractValidator<LoginViewModel>
    {
        public LoginViewModelValidator()
        {
            RuleFor(model => model.Pin)
                .NotEmpty()
                .WithMessage(AppResources.Login_Pin_NotEmpty);
        }
    }
}
