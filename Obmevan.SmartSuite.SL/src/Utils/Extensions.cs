/*
 * Reflection helpers that look up attributes on members and on enum values, resolving an enum
 * value to the field of the same name.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Obmevan.SmartSuite.Core.Entities.Bridge.Enum;

namespace Obmevan.SmartSuite.SL.Utils
{
    public static class Extensions
    {
        public static bool HasAttribute(this MemberInfo type, Type attribute) =>
            type.GetCustomAttribute(attribute) != null;

        public static T GetAttribute<T>(this MemberInfo type) where T : Attribute =>
            (T)type.GetCustomAttribute(typeof(T));

        /// <summary>
        /// Reads the value's Description attribute through ConvertToObjectWithJson and returns its
        /// ExternalValue. When there is no attribute or the result is null, the enum name itself is
        /// returned.
        /// </summary>
        public static string GetExternalValue(this Enum value) =>
            value.GetType().GetTypeInfo().GetDeclaredField(value.ToString()).GetCustomAttribute(typeof(DescriptionAttribute))?.ConvertToObjectWithJson<DescriptionAttributeEntity>()?.ExternalValue ?? value.ToString();
        public static T GetActualAttribute<T>(this DocumentType value) where T : Attribute
        {
            Type t = value.GetType();
            var info = t.GetField(value.ToString());
            // A number with no named member, such as (DocumentType)999, has no matching field, so
            // null is returned.
            if (info == null)
                return null;
            return info.GetCustomAttribute<T>();
        }
    }
}
