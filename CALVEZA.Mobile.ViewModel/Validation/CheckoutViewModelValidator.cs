/*
 * Requires first name, last name, email, first address line, city and postcode, and checks the
 * email's format. Each required field has a NotEmpty rule and a NotNull rule that share one
 * message. NotEmpty also fails on null, so a null field reports that message twice, while an empty
 * string reports it once.
 */
using FluentValidation;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.ViewModel.Validation
{
    public class CheckoutViewModelValidator : AbstractValidator<CheckoutViewModel>
    {
        public CheckoutViewModelValidator()
        {
            RuleFor(model => model.FirstName)
                .NotEmpty()
                .WithMessage(AppResources.Checkout_FirstName_NotEmpty);

            RuleFor(model => model.FirstName)
                .NotNull()
                .WithMessage(AppResources.Checkout_FirstName_NotEmpty);

            RuleFor(model => model.LastName)
                .NotEmpty()
                .WithMessage(AppResources.Checkout_LastName_NotEmpty);

            RuleFor(model => model.LastName)
                .NotNull()
                .WithMessage(AppResources.Checkout_LastName_NotEmpty);

            RuleFor(model => model.Email)
                .NotEmpty()
                .WithMessage(AppResources.Checkout_Email_NotEmpty);

            RuleFor(model => model.Email)
                .NotNull()
                .WithMessage(AppResources.Checkout_Email_NotEmpty);

            // Gives its own message for a filled-in but malformed address such as "abc". That
            // value passes both required rules, so only this message shows.
            RuleFor(model => model.Email)
                .EmailAddress()
                .WithMessage(AppResources.Checkout_Email_NotAnEmail);

            RuleFor(model => model.AddressLine1)
                .NotEmpty()
                .WithMessage(AppResources.Checkout_AddressLine1_NotEmpty);

            RuleFor(model => model.AddressLine1)
                .NotNull()
                .WithMessage(AppResources.Checkout_AddressLine1_NotEmpty);

            RuleFor(model => model.City)
                .NotEmpty()
                .WithMessage(AppResources.Checkout_City_NotEmpty);

            RuleFor(model => model.City)
                .NotNull()
                .WithMessage(AppResources.Checkout_City_NotEmpty);

            RuleFor(model => model.Postcode)
                .NotEmpty()
                .WithMessage(AppResources.Checkout_Postcode_NotEmpty);

            RuleFor(model => model.Postcode)
                .NotNull()
                .WithMessage(AppResources.Checkout_Postcode_NotEmpty);
        }
    }
}
