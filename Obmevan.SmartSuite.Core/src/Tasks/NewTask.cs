using System.Collections.Generic;

namespace Obmevan.SmartSuite.Core.Entities.Tasks
{
    /// <summary>
    /// Task category holding the sub-tasks a risk assessment can be done for.
    /// </summary>
    public class NewTask
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public List<SubTask> Tasks { get; set; }
    }

    /// <summary>
    /// A task of a category; ExtraLogic may lock or preset assessment values.
    /// </summary>
    public class SubTask
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int CategoryId { get; set; }

        public string CategoryName { get; set; }

        public string Description { get; set; }

        public object Domain { get; set; }

        public TaskExtraLogic ExtraLogic { get; set; }
    }

    /// <summary>
    /// Values a task presets: a control, control documents, PPE images and barrel values.
    /// </summary>
    public class TaskExtraLogic
    {
        public int ControlId { get; set; }

        public List<string> ControlDocuments { get; set; }

        public List<int> PpeImageIds { get; set; }

        public List<BarrelEntity> Barrels { get; set; }
    }

    /// <summary>
    /// Preset values for the barrel named by State.
    /// </summary>
    public class BarrelEntity
    {
        public BarrelState State { get; set; }

        public List<BarrelData> Data { get; set; }
    }

    /// <summary>
    /// One preset barrel value; Lock keeps the user from changing it.
    /// </summary>
    public class BarrelData
    {
        public string BarrelName { get; set; }

        public string BarrelValue { get; set; }

        public bool Lock { get; set; }
    }

    /// <summary>
    /// Barrels a task can preset.
    /// </summary>
    public enum BarrelState
    {
        Dustiness,
        Volatility
    }
}
