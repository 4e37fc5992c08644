/*
 * Runs FluentValidation on models. It finds, through reflection, a concrete subclass of
 * AbstractValidator<T> in the assembly that declares T and creates it with its parameterless
 * constructor. When no validator is found, both entry points report success: an empty result or an
 * empty list. When creating or running the validator throws, they log the error and return one
 * result holding a single failure with the formatted message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

using FluentValidation;
using FluentValidation.Results;

[ComVisible(false)]
public static class ValidationHelper
{
    /// <summary>
    /// Validation of a single model
    /// </summary>
    public static ValidationResult Validate2<T>(T model)
    {
        ValidationResult vr;

        var validatorType = FindValidatorType<T>();
        if (validatorType != null)
        {
            try
            {
                // Activator.CreateInstance needs a public parameterless constructor. Without one
                // it throws, and the catch turns that into a failure result.
                var validator = (AbstractValidator<T>)Activator.CreateInstance(validatorType);
                vr = validator.Validate(model);
            }
            catch (Exception ex)
            {
                var errorMessage = string.Format(
                    StringTable.cxg(-417575018),
                    ex.GetType(), typeof(T).FullName, ex);

                AppLogger.GetInstance().Log(errorMessage, ex, true, true);
                // An empty property name ties the failure to the model as a whole, not to one
                // property.
                var failure = new ValidationFailure(string.Empty, errorMessage);
                vr = new ValidationResult(new List<ValidationFailure>()
                    {
                        failure
                    });
            }
        }
        else
        {
            vr = new ValidationResult();
        }
        return vr;
    }

    /// <summary>
    /// Validation of a list of models
    /// </summary>
    public static List<ValidationResult> ValidateAll<T>(List<T> models)
    {
        var vrs = new List<ValidationResult>();

        // Find the validator
        var validatorType = FindValidatorType<T>();
        if (validatorType != null)
        {
            try
            {
                var validator = (AbstractValidator<T>)Activator.CreateInstance(validatorType);
                // vrs is assigned only after ValidateEach finishes. An exception partway through
                // therefore discards any results already produced, leaving only the single
                // failure.
                vrs = ValidationExtensions.ValidateEach(validator, models);
            }
            catch (Exception ex)
            {
                var errorMessage = string.Format(
                    StringTable.cxg(-417575123),
                    ex.GetType(), typeof(T).FullName, ex);

                AppLogger.GetInstance().Log(errorMessage, ex, true, true);
                var failure = new ValidationFailure(string.Empty, errorMessage);
                return new List<ValidationResult>()
                {
                    new ValidationResult(new List<ValidationFailure>()
                    {
                        failure
                    })
                };
            }
        }

        return vrs;
    }

    private static Type FindValidatorType<T>()
    {
        Type validatorType = null;
        // Only T's own assembly is searched, and GetTypes promises no order. With several matching
        // validators, which one is used is not fixed.
        foreach (var type in Assembly.GetAssembly(typeof(T)).GetTypes().Where(a =>
         a.IsClass && !a.IsAbstract && a.IsSubclassOf(typeof(AbstractValidator<T>))))
        {
            validatorType = type;
            break;
        }
        return validatorType;
    }
}
