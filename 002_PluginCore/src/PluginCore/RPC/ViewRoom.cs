/*
 * Carries a room's name and identifier as two strings with plain get/set properties. Both start as
 * null and are stored exactly as assigned, without validation.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class ViewRoom
    {

        private string nameField;

        private string uniqueIdField;

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public string UniqueID
        {
            get
            {
                return this.uniqueIdField;
            }
            set
            {
                this.uniqueIdField = value;
            }
        }


    }
}
