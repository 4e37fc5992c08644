/*
 * Runs an action synchronously on the WPF application's dispatcher thread, and does nothing when
 * no Application exists.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Threading;

[ComVisible(false)]
public static class DispatcherHelper
{
   public static void RunOnUiThread(Action action)
   {
      System.Windows.Application application = System.Windows.Application.Current;
      if (application == null)
      {
         return;
      }
      Dispatcher dispatcher = application.Dispatcher;
      dispatcher.Invoke(action);
   }
}
