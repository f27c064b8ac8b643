/*
 * Lists search states, from Idle through Searching to result kinds, including a NoRecords outcome.
 */
namespace Obmevan.SmartSuite.PageModels
{
    public enum SearchingState
    {
        Idle,
        Searching,
        Result,
        ResultFullDb,
        NoRecords
    }
}
