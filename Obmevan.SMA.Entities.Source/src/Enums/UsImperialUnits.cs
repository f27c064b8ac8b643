/*
 * US customary unit codes; the values are explicit and skip 5 and 9, and ft3 (8) is listed last.
 */
namespace Obmevan.SMA.Entities.Source.Enums
{
    public enum UsImperialUnits
    {
        gr = 1,
        oz = 2,
        lb = 3,
        t = 4,
        floz = 6,
        gal = 7,
        gi = 10,
        pt = 11,
        qt = 12,
        ft3 = 8
    }

}
