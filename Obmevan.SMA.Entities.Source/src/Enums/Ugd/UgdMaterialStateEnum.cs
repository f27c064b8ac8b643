/*
 * Material states with implicit values from 0 (Article) to 10 (Solid); inserting a member shifts
 * every later value.
 */
namespace Obmevan.SMA.Entities.Source.Enums.Ugd
{
	public enum UgdMaterialStateEnum
	{
		Article,
		CompressedGas,
		DissolvedGas,
		DividedSolid,
		FreeFlowingPaste,
		Gel,
		LiquifiedGas,
		Liquid,
		Manufactured,
		NonSlumpPaste,
		Solid
	}
}
