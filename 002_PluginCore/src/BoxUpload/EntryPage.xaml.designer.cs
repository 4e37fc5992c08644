namespace BoxUpload
{
    /// <summary>
    /// WizardView
    /// </summary>
    public partial class WizardView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {

        private static readonly System.Windows.DependencyProperty SelectedIndexProperty = System.Windows.DependencyProperty.Register("SelectedIndex", typeof(int), typeof(WizardView), new System.Windows.PropertyMetadata());
    }
}
