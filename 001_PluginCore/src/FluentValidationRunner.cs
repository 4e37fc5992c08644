/*
 * Looks up a concrete FluentValidation validator for T by reflection, creates it, and runs it on
 * one entity or on a list. A type with no validator passes with an empty result. Any exception
 * from creating or running the validator is logged and turned into a single failure that carries
 * the formatted message, so callers get a result rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using FluentValidation.Results;

[ComVisible(false)]
public static class FluentValidationRunner
{
    public static ValidationResult ValidateEntity<T>(T param)
    {
        ValidationResult result;
        var type = FindValidatorType<T>();
        if (type == null)
        {
            return new ValidationResult();
        }
        try
        {
            // A new validator is built on each call through Activator, so it needs a public
            // parameterless constructor; if it has none, the throw lands in the catch below.
            result = ((FluentValidation.AbstractValidator<T>)Activator.CreateInstance(type)).Validate(param);
        }
        catch (Exception ex)
        {
            var text = string.Format(ResourceStrings.hws(445912828), ex.GetType(), typeof(T).FullName, ex);
            ErrorLogger.GetInstance().Log(text, ex, true, true);
            // An empty property name means the failure is not tied to any property.
            var validationFailure = new ValidationFailure(string.Empty, text);
            result = new ValidationResult(new List<ValidationFailure>
            {
                validationFailure
            });
        }
        return result;
    }

    public static List<ValidationResult> ValidateList<T>(List<T> param)
    {
        var result = new List<ValidationResult>();
        var type = FindValidatorType<T>();
        if (type == null)
        {
            return result;
        }
        try
        {
            result = ValidationExtensions.ValidateEach<T>((FluentValidation.AbstractValidator<T>)Activator.CreateInstance(type), param);
        }
        catch (Exception ex)
        {
            var text = string.Format(ResourceStrings.hws(445912647), ex.GetType(), typeof(T).FullName, ex);
            ErrorLogger.GetInstance().Log(text, ex, true, true);
            var validationFailure = new ValidationFailure(string.Empty, text);
            // On an exception the list holds one result, not one result per item of param.
            return new List<ValidationResult>
            {
                new ValidationResult(new List<ValidationFailure>
                {
                    validationFailure
                })
            };
        }
        return result;
    }

    private static Type FindValidatorType<T>()
    {
        Type result = null;
        // Only T's own assembly is searched, and IsSubclassOf also accepts indirect subclasses.
        var source = Assembly.GetAssembly(typeof(T)).GetTypes().Where((Type candidate) => candidate.IsClass && !candidate.IsAbstract && candidate.IsSubclassOf(typeof(FluentValidation.AbstractValidator<T>)));
        using (var enumerator = source.GetEnumerator())
        {
            // If several validators match, whichever one GetTypes yields first is used.
            if (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                result = current;
            }
        }
        return result;
    }
}
