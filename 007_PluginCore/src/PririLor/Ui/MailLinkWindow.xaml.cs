using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Media;
using PluginCore;
using PluginCore.RPC;
using BuildingStatus = PluginCore.RPC.BuildingStatus;
namespace PririLor.Ui
{
   public sealed partial class MailLinkWindow
   {
      public MailLinkWindow()
      {
         InitializeComponent();
         SetViewModel(new MailLinkViewModel());
      }

      public static readonly DependencyProperty TextProperty = DependencyProperty.Register(ResourceDecoder.GetString(1125796776), typeof(string), typeof(MailLinkWindow), new UIPropertyMetadata(string.Empty));

      public string Text
      {
         get
         {
            return (string)GetValue(TextProperty);
         }
         set
         {
            SetValue(TextProperty, value);
            // The view model copy drives the bound TextBox, while the dependency property is what
            // the copy and mail handlers read.
            GetViewModel().Text = value;
         }
      }

      public void SetMailVisible(bool visible)
      {
         // Hidden keeps the button's layout space, so the Copy button does not shift when mail is
         // turned off.
         GetViewModel().MailToVisibility = (visible ? Visibility.Visible : Visibility.Hidden);
      }

      public MailLinkViewModel GetViewModel()
      {
         return (MailLinkViewModel)DataContext;
      }

      public void SetViewModel(MailLinkViewModel viewModel)
      {
         DataContext = viewModel;
      }

      private void CopyButton_Click(object sender, RoutedEventArgs e)
      {
         // The copied text combines the shown text with whatever ErrorLogger.GetInstance().ReadPrimaryLog() returns, so
         // the clipboard holds more than the visible box.
         Clipboard.SetText(ResourceDecoder.GetString(1125796726) + Text + ResourceDecoder.GetString(1125796709) + ErrorLogger.GetInstance().ReadPrimaryLog());
      }

      private void MailButton_Click(object sender, RoutedEventArgs e)
      {
         // The body is URL-encoded before being appended to the mail link, so spaces and line
         // breaks survive in the mail client.
         string encoded = HttpUtility.UrlEncode(ResourceDecoder.GetString(1125796630) + Text + ResourceDecoder.GetString(1125796643) + ErrorLogger.GetInstance().ReadPrimaryLog()).Replace("+", "%20");
         Process.Start(ResourceDecoder.GetString(1125796050) + encoded);
      }

      public sealed class MailLinkViewModel : INotifyPropertyChanged
      {
         private string text;
         private Visibility mailToVisibility;
         public event PropertyChangedEventHandler PropertyChanged;

         public string Text
         {
            get
            {
               return this.text;
            }
            set
            {
               // Notifications fire only when the value really changes, which avoids redundant
               // binding updates.
               bool flag = this.text == value;
               if (!flag)
               {
                  this.text = value;
                  this.OnPropertyChanged(ResourceDecoder.GetString(1125796776));
               }
            }
         }

         public Visibility MailToVisibility
         {
            get
            {
               return this.mailToVisibility;
            }
            set
            {
               bool flag = this.mailToVisibility == value;
               if (!flag)
               {
                  this.mailToVisibility = value;
                  this.OnPropertyChanged(ResourceDecoder.GetString(1125796701));
               }
            }
         }

         private void OnPropertyChanged(string propertyName)
         {
            bool flag = this.PropertyChanged != null;
            if (flag)
            {
               this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
         }
      }
   }
}
