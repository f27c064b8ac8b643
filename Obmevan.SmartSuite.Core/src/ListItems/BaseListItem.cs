/*
 * Plain entry for a selectable list, holding identity, display text, an image and a selection
 * flag, with no serialization attributes.
 */
namespace Obmevan.SmartSuite.Core.Entities.ListItems
{
    public class BaseListItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string ImageSource { get; set; }

        public string Description { get; set; }

        public bool IsSelected { get; set; }
    }
}
