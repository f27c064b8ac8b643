// Namespaces that files here import but that hold no types.
namespace Obmevan.SMA.Entities.Source.Items { }
namespace Obmevan.SMA.Entities.Source.Items.UgdModels { }
