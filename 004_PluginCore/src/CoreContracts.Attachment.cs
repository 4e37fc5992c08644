using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;

internal interface IAttachmentHandler
{
    void Attach(TreeNode item);
    void SetLabel(string label);
}
