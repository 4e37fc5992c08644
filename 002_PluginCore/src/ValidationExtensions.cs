/*
 * Extension helpers built on FluentValidation for running a validator over a list, either
 * returning the results or also showing them through ValidationReporter. Other helpers keep only
 * items free of Error-severity failures while logging the rejected ones, or throw when a single
 * instance is invalid. The rest are reusable rule builders for a list size limit, required fields
 * of a ViewBuildingModel, suffix matching and collection membership. The list helpers treat a null
 * list as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using FluentValidation.Results;

//Namespaces and classes relating to the plugin framework.
using PluginCore;
using PluginCore.RPC;
using PluginCore.Upload;
using PluginCore.Upload.RPC.Models;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BIM.IFC.Export.UI;
using System.IO.Compression;
using ElementId = Autodesk.Revit.DB.ElementId;
using Document = Autodesk.Revit.DB.Document;
using File = System.IO.File;
using Path = System.IO.Path;
using View = Autodesk.Revit.DB.View;
using Room = Autodesk.Revit.DB.Architecture.Room;
using ValidationResult = FluentValidation.Results.ValidationResult;

[System.Runtime.InteropServices.ComVisible(false)]
public static class ValidationExtensions 
{
     /// <summary>
     /// Produces one result per item in list order, shows them through ValidationReporter, then
     /// returns the same list so callers can still check HasFailures.
     /// </summary>
     public static List<ValidationResult> ValidateAll<T>(this AbstractValidator<T> validator, List<T> items)
     {
          List<ValidationResult> results = validator.ValidateEach(items);
          ValidationReporter.ShowErrors(results, MessageBoxOptions.Default);

          return results;
     }

     /// <summary>
     /// A null list gives an empty result list; valid items still contribute a result, so the
     /// output always matches the input length.
     /// </summary>
     public static List<ValidationResult> ValidateEach<T>(this AbstractValidator<T> validator, List<T> items)
     {
          T current = default;
          List<ValidationResult> results = new List<ValidationResult>();

          if (items == null)
               return results;

          foreach (T item in items)
          {
               current = item;
               results.Add(validator.Validate(current));
          }

          return results;
     }

     /// <summary>
     /// True when at least one result is invalid; an empty list gives false.
     /// </summary>
     public static bool HasFailures(this List<ValidationResult> results)
     {
          return results.Any(v => !v.IsValid);
     }
     
     /// <summary>
     /// Only Error-severity failures exclude an item; items with just warnings or info-level
     /// failures are kept.
     /// </summary>
     public static List<T> FilterValidItems<T>(this AbstractValidator<T> validator, List<T> items)
     {
          var validItems = new List<T>();

          if (items == null)
               return validItems;

          foreach (var item in items)
          {
               var errors = validator.Validate(item).Errors.Where(v => v.Severity == Severity.Error).ToList();

               if (errors.Any())
               {
                    // Each rejected item gets one header log entry followed by one entry per
                    // error.
                    ErrorLogger.GetInstance().Log(string.Format(Strings.Validation_error_list, item), null, false, true);
                    foreach (var error in errors)
                    {
                         var newLog = string.Format(Strings.Validation_error, item, error.ErrorMessage);
                         ErrorLogger.GetInstance().Log(newLog, null, false, false);
                    }
                    continue;
               }
               
               validItems.Add(item);
          }

          return validItems;
     }

     /// <summary>
     /// The ValidationException is kept as the inner exception, so callers catching
     /// ArgumentException still reach the full error list.
     /// </summary>
     public static void EnsureValid<T>(this IValidator<T> validator, T instance)
     {
          var result = validator.Validate(instance);
          if (result.IsValid)
               return;

          var exception = new ValidationException(result.Errors);
          throw new ArgumentException(exception.Message, exception);
     }
     /// <summary>
     /// The limit is exclusive: with maxCount 5 a list of 4 passes and a list of 5 fails. The
     /// message is translated once, when the rule is built.
     /// </summary>
     public static IRuleBuilderOptions<T, IList<TElement>> WithMaxCount<T, TElement> (this IRuleBuilder<T, IList<TElement>> ruleBuilder, int maxCount)
     {
          return ruleBuilder.Must(list =>
          {
               return list.Count < maxCount;
          }).WithMessage(SettingsCatalog.Translate(Strings.SubDecoration_ScheduleFilter_MaxCount));
     }

     /// <summary>
     /// The three checks are independent, so one model can add up to three failures.
     /// </summary>
     public static IRuleBuilderOptionsConditions<T, ViewBuildingModel> ValidateViewBuildingModel<T>(this IRuleBuilder<T, ViewBuildingModel> ruleBuilder)
     {
          return ruleBuilder.Custom((model, context) =>
          {
               if (model.BuildingID <= 0)
                    context.AddFailure(Strings.ViewBuildingModel_No_Building_Exception);
               if (model.ExternalID.Length <= 0)
                    context.AddFailure(Strings.ViewBuildingModel_No_ExternalID_Exception);
               if (model.ID <= 0)
                    context.AddFailure(Strings.ViewBuildingModel_No_Guid_Exception);
          });
     }

     /// <summary>
     /// Passes when the value ends with any allowed entry: with ["A1"], "Room_A1" passes and
     /// "Room_A2" fails; an empty allowed list fails every value.
     /// </summary>
     public static IRuleBuilderOptionsConditions<T, string> ApplyAllowedValues<T>(this IRuleBuilder<T, string> ruleBuilder, List<string> allowedValues)
     {
          return ruleBuilder.Custom((value, context) =>
          {
               if (!allowedValues.Any(v => value.EndsWith(v)))
                    context.AddFailure("Row name must come from selected Unit or from SpaceBoundary naming. (..._" + value + "). Unit identifiers: " + string.Join(", ", allowedValues));
          });
     }

     /// <summary>
     /// Membership is decided by the collection's own Contains, so its equality rules apply.
     /// </summary>
     public static IRuleBuilderOptionsConditions<T, T2> MustBeInCollection<T, T2> (this IRuleBuilder<T, T2> ruleBuilder, ICollection<T2> allowedItems)
     {
          return ruleBuilder.Custom((value, context) =>
          {
               if (!allowedItems.Contains(value))
                    context.AddFailure(string.Format(Strings.Validation_xml_exception, value));
          });
     }

     /// <summary>
     /// The inverse of MustBeInCollection: a value found in forbiddenItems adds a failure.
     /// </summary>
     public static IRuleBuilderOptionsConditions<T, T2> MustNotBeInCollection<T, T2>(this IRuleBuilder<T, T2> ruleBuilder, ICollection<T2> forbiddenItems)
     {
          return ruleBuilder.Custom((value, context) =>
          {
               if (forbiddenItems.Contains(value))
                    context.AddFailure(string.Format(Strings.Validation_generic_exception, value));
          });
     }
}
