/*
 * Warns the user in an OK/Cancel dialog whose text is what the error logger's Log call returns for
 * a message built around msg. Cancel throws OperationCanceledException so the calling operation
 * stops, while OK returns normally.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

// ReSharper disable ArrangeThisQualifier

  [ComVisible(false)]
  public sealed class ProjectGuard {

  public static void EnsureAvailable(string msg) {
  var context = ErrorLogger.GetInstance();

  var message = ResourceStrings.jym(259052649) + msg + ResourceStrings.jym(259052621);
  var result = MessageDialog.ShowMessage(context.Log(message, null, false, false), ResourceStrings.jym(259052995), MessageBoxButton.OKCancel, MessageBoxImage.Warning);

  if (result == MessageBoxResult.Cancel) {
  throw new OperationCanceledException(ResourceStrings.jym(259052649) + msg + ResourceStrings.jym(259052835));
  }
  }
  }
