/*
 * Status codes with explicit values that skip 2; declaration order differs from numeric order.
 */
namespace Obmevan.SMA.Entities.Source.Enums
{
	public enum StatusEnum
	{
		Active = 1,
		Waste = 4,
		Emptied = 3,
		Surplus = 5,
	}
}
