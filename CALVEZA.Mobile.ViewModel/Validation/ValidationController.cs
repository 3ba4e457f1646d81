/*
 * Pairs view models with their FluentValidation validators and converts the results into the app's
 * own ValidationResult and ValidationError types. Each typed Validate extension creates a new
 * validator and hands off to the generic Validate. That method runs the validator and passes its
 * failures through ToModel. Callers therefore see only IsValid plus property-name and message
 * pairs, never FluentValidation types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.ViewModel.Validation
{
    internal static class ValidationController
    {
        /// <summary>
        /// Returns an empty list, never null, for null or empty input. When overridePropertyName is
        /// non-empty, every error is reported under that name instead of the failing property's,
        /// e.g. a failure on EmailAddress with override "Email" becomes ("Email", message).
        /// </summary>
        internal static IEnumerable<ValidationError> ToModel(IList<FluentValidation.Results.ValidationFailure> errors, string overridePropertyName = null)
        {
            var validationErrors = new List<ValidationError>();
            Func<string, string, string> propertyFunc =
                (n, or) => (string.IsNullOrEmpty(or)) ? n : or;

            if (errors != null && errors.Any())
            {
                validationErrors.AddRange(
                    errors.Select(
                        validationFailure =>
                        new ValidationError(propertyFunc(validationFailure.PropertyName, overridePropertyName),
                                            validationFailure.ErrorMessage)));
            }

            return validationErrors;
        }

        internal static ValidationResult Validate(this ChangePinViewModel view)
        {
            return Validate(view, new ChangePinViewModelValidator());
        }

        internal static ValidationResult Validate(this CheckoutViewModel view)
        {
            return Validate(view, new CheckoutViewModelValidator());
        }

        internal static ValidationResult Validate(this VerifyViewModel view)
        {
            return Validate(view, new VerifyViewModelValidator());
        }

        internal static ValidationResult Validate(this SampleViewModel view)
        {
            return Validate(view, new SampleViewModelValidator());
        }

        internal static ValidationResult Validate(this RegisterViewModel view)
        {
            return Validate(view, new RegisterViewModelValidator());
        }

        internal static ValidationResult Validate(this ConfirmRegisterViewModel view)
        {
            return Validate(view, new ConfirmRegisterViewModelValidator());
        }

        internal static ValidationResult Validate(this LoginViewModel view)
        {
            return Validate(view, new LoginViewModelValidator());
        }

        internal static ValidationResult Validate(this InvitedViewModel view)
        {
            return Validate(view, new InvitedViewModelValidator());
        }

        /// <summary>
        /// The typed overloads are chosen at compile time by the view model's type. This form calls
        /// ToModel without an override, so property names come straight from FluentValidation.
        /// </summary>
        internal static ValidationResult Validate<T>(this T view, AbstractValidator<T> validator)
        {
            var validationResult = validator.Validate(view);

            return new ValidationResult(validationResult.IsValid, ToModel(validationResult.Errors));
        }


        internal static ValidationResult Validate(this BasketNextOfKinViewModel view)
        {
            return Validate(view, new BasketNextOfKinViewModelValidator());
        }
    }
}
