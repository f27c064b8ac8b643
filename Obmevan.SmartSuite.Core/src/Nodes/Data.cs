/*
 * Display title, icon and link of a Node, where the constructors set only Title.
 */
namespace Obmevan.SmartSuite.Core.Entities.Nodes
{
    public class Data
    {
        public string Title { get; set; }

        public string Icon { get; set; }
        public string Href { get; set; }
    }
}
