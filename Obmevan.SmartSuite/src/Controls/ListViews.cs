using Xamarin.Forms;

namespace Obmevan.SmartSuite.Controls
{
    /// <summary>
    /// The app's list view; rows are recycled.
    /// </summary>
    public class ExtendedListView : ListView
    {
        public ExtendedListView() : base(ListViewCachingStrategy.RecycleElement)
        {
        }
    }

    /// <summary>
    /// List view for rows chosen by a DataTemplateSelector, one cell instance per template.
    /// </summary>
    public class ExtendedDataTemplateListView : ListView
    {
        public ExtendedDataTemplateListView() : base(ListViewCachingStrategy.RecycleElementAndDataTemplate)
        {
        }
    }
}
