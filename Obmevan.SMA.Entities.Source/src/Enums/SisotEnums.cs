namespace Obmevan.SMA.Entities.Source.Enums
{
    // Stored and sent as numbers only; no member is named by the app.
    public enum SaraContainerTypes
    {
    }

    public enum NumberSystem
    {
    }

    public enum PhysicalState
    {
    }

    public enum ContainerStateEnum
    {
    }

    /// <summary>
    /// How a container's barcode was made; stored by name.
    /// </summary>
    public enum BarcodeGenerationRule
    {
        None,
        Default,
        Duplication,
        UserAlias
    }
}
