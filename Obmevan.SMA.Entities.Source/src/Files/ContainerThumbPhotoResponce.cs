namespace Obmevan.SMA.Entities.Source.Files
{
    /// <summary>
    /// A container photo thumbnail as listed by the server; no member is read by the app.
    /// </summary>
    public class ContainerThumbPhotoResponce
    {
    }
}
