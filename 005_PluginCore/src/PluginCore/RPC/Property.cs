using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;

namespace PluginCore.RPC
{
   [ComVisible(false)]
   public class Property
   {
      /// <summary>
      /// The field is named value, so the setter needs this.value to tell it apart from the
      /// setter's implicit parameter; without it the parameter would be assigned to itself.
      /// </summary>
      public PropertyValue Value { get => value; set => this.value = value; }
      public ViewPropertyDefinition Definition { get => definition; set => definition = value; }
      public EnumerationItem SelectedEnumerationItem { get => selectedEnumerationItem; set => selectedEnumerationItem = value; }

      PropertyValue value;
      ViewPropertyDefinition definition;
      EnumerationItem selectedEnumerationItem;
   }
}
