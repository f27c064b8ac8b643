/*
 * Names message kinds; None is the default value 0 and SyncCompleted is 1.
 */
namespace Obmevan.SmartSuite.MC {
    public enum McMessages {
        None,
        SyncCompleted
    }
}
