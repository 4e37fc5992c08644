/*
 * FluentValidation helpers: running a validator over lists, reporting or filtering by the results,
 * throwing on an invalid entity, and custom rules for list size, building models, string suffixes
 * and collection membership.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using FluentValidation.Internal;
using FluentValidation.Results;
using PluginCore.RPC;

[System.Runtime.InteropServices.ComVisible(false)]
public static class ValidationExtensions
{
	public static List<ValidationResult> ValidateAll<T>(this AbstractValidator<T> validator, List<T> collection)
	{
		// Results keep input order, one per item; the errors are shown before the list is
		// returned.
		List<ValidationResult> list = validator.ValidateEach(collection);
		ValidationReporter.ShowErrors(list, MessageBoxSettings.Default);
		return list;
	}

	public static List<ValidationResult> ValidateEach<T>(this AbstractValidator<T> validator, List<T> collection)
	{
		List<ValidationResult> list = new List<ValidationResult>();
		// A null list gives an empty result rather than throwing.
		if (collection == null)
		{
			return list;
		}
		foreach (T instanceToValidate in collection)
		{
			list.Add(validator.Validate(instanceToValidate));
		}
		return list;
	}

	public static bool HasErrors(this List<ValidationResult> validationResults)
	{
		// True when any result is invalid; an empty list gives false.
		return validationResults.Any((ValidationResult result) => !result.IsValid);
	}

	public static List<T> FilterValid<T>(this AbstractValidator<T> validator, List<T> collection)
	{
		List<T> list = new List<T>();
		if (collection == null)
		{
			return list;
		}
		foreach (T t in collection)
		{
			// Only failures of Error severity reject an item, so items with warnings alone are
			// kept.
			List<ValidationFailure> list2 = validator.Validate(t).Errors.Where((ValidationFailure failure) => failure.Severity == Severity.Error).ToList<ValidationFailure>();
			if (list2.Any<ValidationFailure>())
			{
				// The rejected item is logged, then each of its error messages, and it is left out
				// of the result.
				AppLogger.GetInstance().Log(string.Format(StringTable.cxg(-417575457), t), null, false, true);
				foreach (ValidationFailure validationFailure in list2)
				{
					string text = string.Format(StringTable.cxg(-417575657), t, validationFailure.ErrorMessage);
					AppLogger.GetInstance().Log(text, null, false, false);
				}
				continue;
			}
			list.Add(t);
		}
		return list;
	}

	public static void ValidateOrThrow<T>(this IValidator<T> validator, T entity)
	{
		ValidationResult validationResult = validator.Validate(entity);
		if (!validationResult.IsValid)
		{
			// The FluentValidation exception becomes the inner exception, so callers catching
			// ArgumentException can still reach the failure list.
			ValidationException ex = new ValidationException(validationResult.Errors);
			throw new ArgumentException(ex.Message, ex);
		}
	}

	public static IRuleBuilderOptions<T, IList<TElement>> MaxCount<T, TElement>(this IRuleBuilder<T, IList<TElement>> ruleBuilder, int count)
	{
		// Passes only below count: with count 3, a list of up to 2 items is valid.
		return ruleBuilder.Must((IList<TElement> items) => items.Count < count).WithMessage(Localizer.dbp(StringTable.cxg(-417575612)));
	}

	public static IRuleBuilderOptionsConditions<T, ViewBuildingModel> MustBeValidBuilding<T>(this IRuleBuilder<T, ViewBuildingModel> ruleBuilder)
	{
		return ruleBuilder.Custom(delegate(ViewBuildingModel model, ValidationContext<T> context)
		{
			// The three checks are independent, so one model can add up to three failures.
			if (model.BuildingID <= 0)
			{
				context.AddFailure(StringTable.cxg(-417575891));
			}
			if (model.ExternalID.Length <= 0)
			{
				context.AddFailure(StringTable.cxg(-417575885));
			}
			if (model.ID <= 0)
			{
				context.AddFailure(StringTable.cxg(-417575920));
			}
		});
	}

	public static IRuleBuilderOptionsConditions<T, string> MustBeOneOf<T>(this IRuleBuilder<T, string> ruleBuilder, List<string> endsWith)
	{
		return ruleBuilder.Custom(delegate(string value, ValidationContext<T> context)
		{
			// Passes when the value ends with any listed string; an empty list makes every value
			// fail.
			if (!endsWith.Any((string suffix) => value.EndsWith(suffix)))
			{
				context.AddFailure(StringTable.cxg(-417575824) + value + StringTable.cxg(-417575868) + string.Join(StringTable.cxg(-417505237), endsWith));
			}
		});
	}

	public static IRuleBuilderOptionsConditions<T, T2> MustBeInCollection<T, T2>(this IRuleBuilder<T, T2> ruleBuilder, ICollection<T2> collection)
	{
		return ruleBuilder.Custom(delegate(T2 value, ValidationContext<T> context)
		{
			// Membership uses the collection's own Contains, so its equality rules decide.
			if (!collection.Contains(value))
			{
				context.AddFailure(string.Format(StringTable.cxg(-417575539), value));
			}
		});
	}

	public static IRuleBuilderOptionsConditions<T, T2> MustNotBeInCollection<T, T2>(this IRuleBuilder<T, T2> ruleBuilder, ICollection<T2> collection)
	{
		return ruleBuilder.Custom(delegate(T2 value, ValidationContext<T> context)
		{
			if (collection.Contains(value))
			{
				context.AddFailure(string.Format(StringTable.cxg(-417575446), value));
			}
		});
	}
}
