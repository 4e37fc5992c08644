/*
 * Displays the progress of a model build and then polls the server until the uploaded building is
 * ready. ShowBuildResult stores a BuildResult and turns each stage in its stage list into an
 * ExportStatus2 row with an icon, a text and an optional detail, replacing the view model's
 * Statuses collection. A DispatcherTimer, started in the constructor and stopped when the window
 * closes, checks every five seconds. Once the stored result reports BuildState.Complete, it asks
 * the server for the building's status until a status other than ProcessingModels or
 * ProcessingPreview arrives. The view model lives in DataContext, so it must be set before any
 * GetViewModel call.
 */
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
   public sealed partial class BuildProgressWindow
   {
      private string serverUrl;
      private int buildingId;
      /// <summary>
      /// Filled only by a successful server poll, so it stays 0 until then, and the online link is
      /// built with 0.
      /// </summary>
      private int siteRightsId;
      private ModelDocument document;
      /// <summary>
      /// Stays null until ShowBuildResult runs, and every timer tick does nothing while it is null.
      /// </summary>
      private BuildResult buildResult;
      private System.Windows.Threading.DispatcherTimer refreshTimer = new System.Windows.Threading.DispatcherTimer();

      public BuildProgressWindow(string url, int building, ModelDocument model)
      {
         InitializeComponent();
         // Must come first: GetViewModel only casts DataContext, so the property writes below need
         // this object in place.
         SetViewModel(new BuildProgressViewModel());
         GetViewModel().CalbedexLogo = ImageLoader.ikr(System.Reflection.Assembly.GetExecutingAssembly(), ResourceDecoder.GetString(1125791832));
         // Only the designer gets these sample rows; at run time the rows come from
         // ShowBuildResult.
         if (DesignerProperties.GetIsInDesignMode(this))
         {
            var list = new List<ExportStatus2>();
            list.Add(new ExportStatus2
            {
               IconPath = ImageLoader.ikr(System.Reflection.Assembly.GetExecutingAssembly(), ResourceDecoder.GetString(1125795023)),
               Status = ResourceDecoder.GetString(1125795047),
            });
            list.Add(new ExportStatus2
            {
               IconPath = ImageLoader.ikr(System.Reflection.Assembly.GetExecutingAssembly(), ResourceDecoder.GetString(1125795023)),
               Status = ResourceDecoder.GetString(1125795047),
               ShowDetail = true
            });
            list.Add(new ExportStatus2
            {
               IconPath = ImageLoader.ikr(System.Reflection.Assembly.GetExecutingAssembly(), ResourceDecoder.GetString(1125794963)),
               Status = ResourceDecoder.GetString(1125794958),
            });
            list.Add(new ExportStatus2
            {
               IconPath = ImageLoader.ikr(System.Reflection.Assembly.GetExecutingAssembly(), ResourceDecoder.GetString(1125794963)),
               Status = ResourceDecoder.GetString(1125794888),
            });
            list.Add(new ExportStatus2
            {
               IconPath = ImageLoader.ikr(System.Reflection.Assembly.GetExecutingAssembly(), ResourceDecoder.GetString(1125794963)),
               Status = ResourceDecoder.GetString(1125794868),
            });
            List = list;
         }
         this.document = model;
         serverUrl = url;
         buildingId = building;
         GetViewModel().Success = false;
         refreshTimer.Interval = new System.TimeSpan(0, 0, 5);
         refreshTimer.Tick += new System.EventHandler(RefreshTimer_Tick);
         // Stopping here keeps ticks and server calls from going on after the window is gone.
         Closed += (s, e) => refreshTimer.Stop();
         refreshTimer.Start();
         GetViewModel().PreviewReady = false;
         GetViewModel().Processing = true;
         GetViewModel().ProcessingText = string.Empty;
      }

      private void RefreshTimer_Tick(object sender, System.EventArgs e)
      {
         if (buildResult != null)
         {
            // Recomputed on every tick from the stored result, so a later ShowBuildResult call
            // changes it on the next tick.
            GetViewModel().Success = (buildResult.cpr == BuildState.Complete);
            GetViewModel().Processing = false;
            // Once PreviewReady is true this block is skipped, so the server is polled only while
            // the build is Complete and the preview is not yet marked ready.
            if (buildResult.cpr == BuildState.Complete && (!GetViewModel().PreviewReady))
            {
               // Processing is cleared just above and set again here in the same tick, so it ends
               // the tick true unless the status check below clears it.
               GetViewModel().Processing = true;
               try
               {
                  var client = new BuildRequest(serverUrl, RevitFilters.jrc.dnb().cxl());
                  PluginCore.RPC.BuildingStatus status = client.gug(buildingId);

                  siteRightsId = status.SiteRightsID;
                  switch (status.Status)
                  {
                     case BuildingStatusEnum.ProcessingModels:
                        GetViewModel().ProcessingText = ResourceDecoder.GetString(1125795327);
                        break;
                     case BuildingStatusEnum.ProcessingPreview:
                        GetViewModel().ProcessingText = ResourceDecoder.GetString(1125795221);
                        break;
                     case BuildingStatusEnum.ProcessingFull:
                        GetViewModel().ProcessingText = ResourceDecoder.GetString(1125795212);
                        break;
                     case BuildingStatusEnum.Failed:
                        // Only the Failed case adds the server's own detail text after the prefix.
                        GetViewModel().ProcessingText = ResourceDecoder.GetString(1125796329) + status.StatusDetail;
                        break;
                     case BuildingStatusEnum.AwaitingAcceptance:
                     default:
                        GetViewModel().ProcessingText = string.Empty;
                        break;
                  }
                  // Any other status ends polling, Failed and AwaitingAcceptance included.
                  // ProcessingPreview leaves Processing true and polls again five seconds later.
                  if (status.Status != BuildingStatusEnum.ProcessingModels && status.Status != BuildingStatusEnum.ProcessingPreview)
                  {
                     GetViewModel().Processing = false;
                     GetViewModel().PreviewReady = true;
                  }
               }
               catch (System.Exception)
               {
                  // Any exception also stops polling. ProcessingText keeps its earlier value and
                  // no error text is set.
                  GetViewModel().PreviewReady = true;
               }
            }
         }
      }

      public bool NextEnabled
      {
         get
         {
            // Always false, whatever the build state.
            return false;
         }
      }

      public BuildProgressViewModel GetViewModel()
      {
         // A direct cast: it returns null when DataContext is empty and throws
         // InvalidCastException if DataContext holds another type.
         return (BuildProgressViewModel)DataContext;
      }

      public void SetViewModel(BuildProgressViewModel viewModel)
      {
         DataContext = viewModel;
      }

      public List<ExportStatus2> List
      {
         set
         {
            // A new collection replaces the old one on each set, so bindings pick up the whole new
            // row set at once.
            GetViewModel().Statuses = new System.Collections.ObjectModel.ObservableCollection<ExportStatus2>(value);
         }
      }

      /// <summary>
      /// The result must have a non-null stage list, since the loop below walks it. Rows follow the
      /// list's order, one per stage.
      /// </summary>
      internal void ShowBuildResult(BuildResult result)
      {
         buildResult = result;
         var list = new List<ExportStatus2>();
         foreach (BuildStage stage in result.cps)
         {
            list.Add(CreateStatus(stage, result));
         }
         List = list;
      }

      private ExportStatus2 CreateStatus(BuildStage stage, BuildResult result)
      {
         // GetDetail runs up to three times per row, through GetIcon, HasDetail and GetDetail, and
         // always gives the same answer for the same inputs.
         return new ExportStatus2
         {
            IconPath = GetIcon(stage, result),
            Status = GetStatusText(stage, result),
            ShowDetail = HasDetail(stage, result),
            Detail = GetDetail(stage, result)
         };
      }

      private static string GetDetail(BuildStage stage, BuildResult result)
      {
         // While the build is not Complete, the last stage in the list gets result.cpt as its
         // detail, whatever its kind. For stages [PROPERTIES, EXPORTVIEWS] that stopped early,
         // EXPORTVIEWS shows cpt.
         if (result.cpr != BuildState.Complete && result.cps != null && result.cps.LastOrDefault() == stage)
         {
            return result.cpt;
         }
         switch (stage)
         {
            case BuildStage.PROPERTIES:
               return string.Empty;
            case BuildStage.EXPORTVIEWS:
               return string.Empty;
            case BuildStage.EXPORTROOMS:
               // A null cpu also passes this test, and concatenating with null gives just the
               // prefix, so the row still counts as having detail.
               if (!(result.cpu == string.Empty))
               {
                  return ResourceDecoder.GetString(1125796250) + result.cpu;
               }
               // Otherwise EXPORTROOMS is the only stage that can carry detail text; every other
               // case returns empty.
               return string.Empty;
            case BuildStage.EXPORT3D:
               return string.Empty;
            case BuildStage.VALIDATION_COMPLEXITY:
               return string.Empty;
            case BuildStage.UPLOADING:
               return string.Empty;
            case BuildStage.PACKAGING:
               return string.Empty;
            case BuildStage.BOXUPLOADING:
               return string.Empty;
            default:
               return string.Empty;
         }
      }

      private string GetStatusText(BuildStage stage, BuildResult result)
      {
         string text;
         switch (stage)
         {
            case BuildStage.PROPERTIES:
               text = ResourceDecoder.GetString(1125796176);
               break;
            case BuildStage.EXPORTVIEWS:
               text = ResourceDecoder.GetString(1125781527);
               break;
            case BuildStage.EXPORTSHEETS:
               text = ResourceDecoder.GetString(1125781531);
               break;
            case BuildStage.EXPORTROOMS:
               text = ResourceDecoder.GetString(1125796215);
               break;
            case BuildStage.EXPORT3D:
               text = ResourceDecoder.GetString(1125789310);
               break;
            case BuildStage.VALIDATION_COMPLEXITY:
               text = ResourceDecoder.GetString(1125796219);
               break;
            case BuildStage.UPLOADING:
               text = ResourceDecoder.GetString(1125796113);
               break;
            case BuildStage.BOXUPLOADING:
               text = ResourceDecoder.GetString(1125796107);
               break;
            case BuildStage.PACKAGING:
               text = ResourceDecoder.GetString(1125796132);
               break;
            case BuildStage.VALIDATING:
               text = ResourceDecoder.GetString(1125797596);
               break;
            case BuildStage.COMPLETE:
               text = ResourceDecoder.GetString(1125797622);
               break;
            default:
               // A stage with no case of its own gets a generic text followed by the enum name, so
               // new stages still show a row.
               text = ResourceDecoder.GetString(1125797607) + stage.ToString();
               break;
         }
         return text;
      }

      private static System.Windows.Media.ImageSource GetIcon(BuildStage stage, BuildResult result)
      {
         bool hasDetail = GetDetail(stage, result) != string.Empty;
         // A stage counts as done when the whole build is Complete, or when it is in the list but
         // is not its last entry. When the state is not Complete, the stage list must not be null.
         bool done = result.cpr == BuildState.Complete || ((result.cps.Contains(stage) && !(result.cps.LastOrDefault() == stage)));
         // Checked in order. Done with no detail gets one icon, and the last stage gets a second
         // icon. Any other stage with detail gets a third, and the rest get a fourth. Example: a
         // Complete build whose last stage is EXPORTROOMS with cpu set fails the first test and
         // gets the second icon.
         if (!hasDetail && done)
         {
            return ImageLoader.ikr(System.Reflection.Assembly.GetExecutingAssembly(), ResourceDecoder.GetString(1125795023));
         }
         if (result.cps != null && result.cps.LastOrDefault() == stage)
         {
            return ImageLoader.ikr(System.Reflection.Assembly.GetExecutingAssembly(), ResourceDecoder.GetString(1125794963));
         }
         if (hasDetail)
         {
            return ImageLoader.ikr(System.Reflection.Assembly.GetExecutingAssembly(), ResourceDecoder.GetString(1125797532));
         }
         return ImageLoader.ikr(System.Reflection.Assembly.GetExecutingAssembly(), ResourceDecoder.GetString(1125797556));
      }

      private static bool HasDetail(BuildStage stage, BuildResult result)
      {
         // GetDetail can return null when cpt is null, and null counts as having detail here.
         return GetDetail(stage, result) != string.Empty;
      }

      private void DetailLink_Click(object sender, System.Windows.RoutedEventArgs e)
      {
         // The Tag of the hyperlink is expected to hold the detail text; senders that are not a
         // Hyperlink are ignored.
         var hyperlink = sender as System.Windows.Documents.Hyperlink;
         if (hyperlink == null)
         {
            return;
         }
         MailLinkWindow viewErrorsForm = new MailLinkWindow();
         // A Tag that is not a string gives a null Text.
         viewErrorsForm.Text = hyperlink.Tag as string;
         viewErrorsForm.SetMailVisible(true);
         WindowManager.gao().gav(viewErrorsForm, null, null);
      }

      private void ViewOnlineButton_Click(object sender, System.Windows.RoutedEventArgs e)
      {
         // The link is made by joining the base from the document with fixed segments, the
         // building id and the site-rights id. siteRightsId is 0 until a poll has succeeded.
         Process.Start(string.Concat(document.dnb().cxr(), ResourceDecoder.GetString(1125797550), buildingId.ToString(), ResourceDecoder.GetString(1125797469), siteRightsId.ToString()));
      }

      private void CloseButton_Click(object sender, System.Windows.RoutedEventArgs e)
      {
         Close();
      }
   }
}
