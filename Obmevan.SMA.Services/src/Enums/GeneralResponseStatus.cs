/*
 * General call result codes; Ok and Success share OK's value zero, so comparisons match all three.
 */
namespace Obmevan.SMA.Services.Enums
{
    public enum GeneralResponseStatus
    {
        OK = 0,
        NoInternet = 1,
        InternalServerError = 2,
        TimeoutError = 3,
        UnexpectedError = 4,
        Ok = OK,
        Success = OK,
        NoData = 5,
    }
}
