// Stands for IR.XF.Standard.Framework's object Clone extension (added for Obmevan.SMA.BL's sync down).
using System.Reflection;

namespace IR.XF.Standard.Framework.Utils
{
    public static class ObjectUtils
    {
        private static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>A shallow copy: a new object of the same type with the same field values.</summary>
        public static T Clone<T>(this T source) where T : class => (T)_memberwiseClone.Invoke(source, null);
    }
}
