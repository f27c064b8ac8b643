namespace Obmevan.SmartSuite.Core.Entities.Nodes
{
    /// <summary>
    /// Kind of address a folder node carries; no values are named by the code.
    /// </summary>
    public enum FolderAddressType
    {
    }
}
