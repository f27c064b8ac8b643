using Obmevan.SMA.Entities.Source.Enums;

namespace Obmevan.SMA.BL
{
    /// <summary>
    /// Контекст работы приложения
    /// </summary>
    public static class AppContext
    {
        /// <summary>
        /// Текущий режим работы приложения
        /// </summary>
        public static UserModeEnum Mode { get; set; }

        /// <summary>
        /// Starts false and, being static, holds one value for the whole app.
        /// </summary>
        public static bool IsUnicBarcodeModeActive { get; set; } = false;
    }
}
