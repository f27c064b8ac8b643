namespace Obmevan.SMA.Database.Settings
{
    /// <summary>
    /// Database constants; DataRepository imports this class statically but reads none of it yet.
    /// </summary>
    public static class DatabaseConstants
    {
    }
}
