/*
 * Four distinct actions; New, Move and AttributesUpdate are aliases equal to Receive, RelocateEdit
 * and Edit.
 */
namespace Obmevan.SMA.Entities.Source.Inventory
{
    public enum InventoryAction
    {
        Receive = 0,
        Edit = 1,
        RelocateEdit = 2,
        Delete = 3,
        New = Receive,
        Move = RelocateEdit,
        AttributesUpdate = Edit
    }
}
