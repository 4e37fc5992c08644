/*
 * A command module that passes its operations to an IfcUploadPage. Initialize lists asset names,
 * and GetCurrentName reads the selection. CanCommit asks the page whether the name is non-empty,
 * and Commit passes the name to AssignIfcConfiguration.
 */
using System.Collections.Generic;

internal sealed class UploadPageModel : CommandModuleBase, ICommands<string, List<string>>
{
   private readonly IfcUploadPage page;

   internal UploadPageModel(IfcUploadPage page)
   {
      this.page = page;
   }

   public override string CommandsNamespace
   {
      get
      {
         return StringTable.Get(-417572343);
      }
   }

   public void Commit(string name)
   {
      page.AssignIfcConfiguration(name);
   }

   public bool CanCommit(string name)
   {
      return page.IsNonEmpty(name);
   }

   public List<string> Initialize()
   {
      return page.GetAssetNames();
   }

   public string GetCurrentName()
   {
      return page.GetSelectedName();
   }
}
