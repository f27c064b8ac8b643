using System.ComponentModel;

namespace Obmevan.SmartSuite.Core.Enums
{
    /// <summary>
    /// What the user may change in a folder.
    /// </summary>
    public enum FolderPermissionEnum
    {
        None,
        Edit,
        EditOnly,
        EditMaterialsOnly
    }

    /// <summary>
    /// Physical state of a chemical.
    /// </summary>
    public enum StateOfMatter
    {
        [Description("solid")]
        Solid,
        [Description("liquid")]
        Liquid,
        [Description("gas")]
        Gas
    }

    /// <summary>
    /// User mode.
    /// </summary>
    public enum UserModeEnum
    {
        Standard,
        Pro
    }
}
