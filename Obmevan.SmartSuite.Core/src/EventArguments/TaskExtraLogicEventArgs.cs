using System;
using Obmevan.SmartSuite.Core.Entities.Tasks;

namespace Obmevan.SmartSuite.Core.EventArguments
{
    /// <summary>
    /// A sub-task chosen for an assessment; the flags tell which of its presets are present.
    /// </summary>
    public class TaskExtraLogicEventArgs : EventArgs
    {
        public SubTask Task { get; }

        public bool IsTaskUsed => Task != null;

        public bool IsExtraLogicUsed => Task?.ExtraLogic != null;

        public bool IsBarrelsExtraLogicUsed => Task?.ExtraLogic?.Barrels?.Count > 0;

        public bool IsControlsExtraLogicUsed => Task?.ExtraLogic?.ControlId > 0;

        public bool IsPpeImagesLogicUsed => Task?.ExtraLogic?.PpeImageIds?.Count > 0;

        public TaskExtraLogicEventArgs(SubTask task)
        {
            Task = task;
        }
    }
}
