/*
 * Declares a validator for DrawingInfo3. Its nested ValidationRules singleton holds the rule
 * pieces: adding a DefaultRuleValidator to a polymorphic validator, rejecting text that contains
 * control characters, requiring oza to be non-null, and building a message from decoded text, the
 * item's Name and oza. The static delegate fields have matching shapes for these callbacks.
 */
using FluentValidation;
using FluentValidation.Validators;
using PluginCore.RPC;
using System;

internal sealed class ItemValidator : ValidatorBase<DrawingInfo3>
{
	[Serializable]
	private sealed class ValidationRules
	{
		public static readonly ItemValidator.ValidationRules Instance = new ItemValidator.ValidationRules();

		public static Action<PolymorphicValidator<DrawingInfo3, DrawingInfo3>> ConfigureAction;

		public static Func<string, bool> TextCheck;

		public static Func<DrawingInfo3, bool> PresenceCheck;

		public static Func<DrawingInfo3, string> MessageFactory;

		internal void AddDefaultValidator(PolymorphicValidator<DrawingInfo3, DrawingInfo3> validator)
		{
			validator.Add<DrawingInfo3>(new DefaultRuleValidator());
		}

		internal bool HasNoControlCharacters(string text)
		{
			return !TextUtilities.ContainsControlCharacter(text);
		}

		internal bool HasValue(DrawingInfo3 item)
		{
			return item.oza != null;
		}

		internal string BuildMessage(DrawingInfo3 item)
		{
			return ResourceDecoder.GetString(1125847481) + item.Name + ResourceDecoder.GetString(1125847468) + item.oza;
		}
	}
}
