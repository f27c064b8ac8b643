using System.ComponentModel;
using System.Reflection;

namespace Obmevan.SMA.Entities.Helpers
{
    public static class DescriptionAttributeHelper
    {
        /// <summary>
        /// The [Description] text of an enum member; its name when it has none.
        /// </summary>
        public static string GetDescriptionAttributeString(this object value)
        {
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }
    }
}
