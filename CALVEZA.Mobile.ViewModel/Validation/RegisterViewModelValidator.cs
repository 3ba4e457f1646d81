/*
 * Validates the registration email with two separate rules, each with its own localized message:
 * one rejects an empty address, the other rejects text that is not an email address.
 */
using FluentValidation;
using CALVEZA.Mobile.Common;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;
using CALVEZA.Mobile.ViewModel.Validation;

namespace CALVEZA.Mobile.ViewModel.Validation
{
    public class RegisterViewModelValidator:AbstractValidator<RegisterViewModel>
    {
        public RegisterViewModelValidator()
        {
            this.RuleFor(model => model.EmailAddress)
                .NotEmpty()
                .WithMessage(AppResources.Registration_Email_NotEmpty);

            this.RuleFor(model => model.EmailAddress)
                .EmailAddress()
                .WithMessage(AppResources.Registration_Email_NotAnEmail);
        }
    }
}
