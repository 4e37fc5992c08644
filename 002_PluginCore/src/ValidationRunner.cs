/*
 * Runs FluentValidation on one item or a list. It finds a concrete AbstractValidator<T> subclass
 * in the assembly that declares T and creates it through its parameterless constructor. When no
 * validator exists, the single-item call returns an empty result with no failures and the list
 * call returns an empty list. Exceptions from creating or running the validator are logged and
 * returned as one failure with an empty property name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using FluentValidation;
using FluentValidation.Results;

[ComVisible(false)]
public static class ValidationRunner
{
	public static ValidationResult ValidateItem<T>(T item)
	{
		Type type = FindValidatorType<T>();
		if (!(type != null))
		{
			return new ValidationResult();
		}
		try
		{
			// A new validator instance is created on every call.
			return ((AbstractValidator<T>)Activator.CreateInstance(type)).Validate(item);
		}
		catch (Exception ex)
		{
			string message = string.Format(StringResolver.Decode(344135720), ex.GetType(), typeof(T).FullName, ex);
			ErrorLogger.GetInstance().Log(message, ex, true, true);
			ValidationFailure validationFailure = new ValidationFailure(string.Empty, message);
			return new ValidationResult(new List<ValidationFailure> { validationFailure });
		}
	}

	public static List<ValidationResult> ValidateItems<T>(List<T> items)
	{
		List<ValidationResult> list = new List<ValidationResult>();
		Type type = FindValidatorType<T>();
		if (!(type != null))
		{
			return list;
		}
		try
		{
			list = ValidationExtensions.ValidateEach((AbstractValidator<T>)Activator.CreateInstance(type), items);
			return list;
		}
		catch (Exception ex)
		{
			string message = string.Format(StringResolver.Decode(344135827), ex.GetType(), typeof(T).FullName, ex);
			ErrorLogger.GetInstance().Log(message, ex, true, true);
			ValidationFailure validationFailure = new ValidationFailure(string.Empty, message);
			// When validation throws, the list form returns a single failure result rather than
			// one per item.
			return new List<ValidationResult> { new ValidationResult(new List<ValidationFailure> { validationFailure }) };
		}
	}

	private static Type FindValidatorType<T>()
	{
		Type result = null;
		// Only T's own assembly is searched, and IsSubclassOf also accepts indirect derivation. If
		// several classes match, the first in GetTypes order is used.
		Type[] types = Assembly.GetAssembly(typeof(T)).GetTypes();
		foreach (Type type in types.Where(candidate => candidate.IsClass && !candidate.IsAbstract && candidate.IsSubclassOf(typeof(AbstractValidator<T>))))
		{
			result = type;
			break;
		}
		return result;
	}
}
