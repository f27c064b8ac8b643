// Namespaces that files here import but that hold no types.
namespace Obmevan.SMA.Entities.Source.Barcodes { }
