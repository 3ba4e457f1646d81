/*
 * Checks only the format of the next-of-kin Email, reusing the registration not-an-email message.
 * No rule requires the field to be filled in.
 */
using FluentValidation;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.ViewModel.Validation
{
    public class BasketNextOfKinViewModelValidator : AbstractValidator<BasketNextOfKinViewModel>
    {
        public BasketNextOfKinViewModelValidator()
        {
            RuleFor(model => model.Email)
                .EmailAddress()
                .WithMessage(AppResources.Registration_Email_NotAnEmail);
        }
    }
}
