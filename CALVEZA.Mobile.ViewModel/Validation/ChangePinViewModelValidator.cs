/*
 * Requires the current and new PIN to be non-empty, each with its own message, and requires the
 * confirmation to equal the new PIN.
 */
using FluentValidation;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.ViewModel.Validation
{
    public class ChangePinViewModelValidator : AbstractValidator<ChangePinViewModel>
    {
        public ChangePinViewModelValidator()
        {
            RuleFor(model => model.CurrentPin)
                .NotEmpty()
                .WithMessage(AppResources.ChangePin_CurrentPin_NotEmpty);

            RuleFor(model => model.NewPin)
                .NotEmpty()
                .WithMessage(AppResources.ChangePin_NewPin_NotEmpty);

            RuleFor(x => x.ConfirmNewPin)
                .Must(PasswordsMatch)
                .WithMessage(AppResources.ChangePin_ConfirmNewPin_MustMatch);
        }

        /// <summary>
        /// Uses string ==, so every character counts: NewPin "1234" with confirmation "1243" fails.
        /// Two nulls count as a match, which leaves an empty new PIN to its own rule.
        /// </summary>
        public static bool PasswordsMatch(ChangePinViewModel model, string password)
        {
            return model.NewPin == password;
        }
    }
}
