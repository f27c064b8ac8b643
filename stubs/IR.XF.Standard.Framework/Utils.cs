// Stands for IR.XF.Standard.Framework's Utils: list/enum helpers and a type switch.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace IR.XF.Standard.Framework.Utils
{
    public static class ListUtils
    {
        /// <summary>True when the sequence is not null and holds an element.</summary>
        public static bool HasAny<T>(this IEnumerable<T> list) => list != null && list.Any();
    }

    public static class EnumUtils
    {
        /// <summary>The value whose [Description] (or name) equals the text; defaultValue when none does.</summary>
        public static T GetValueFromDescription<T>(string description, T defaultValue) where T : struct, Enum
        {
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var text = field.GetCustomAttribute<DescriptionAttribute>()?.Description ?? field.Name;
                if (text == description)
                    return (T)field.GetValue(null);
            }
            return defaultValue;
        }
    }

    /// <summary>Runs the first Case whose type the value has.</summary>
    public class Switch
    {
        private readonly object _value;
        private bool _handled;

        public Switch(object value)
        {
            _value = value;
        }

        public Switch Case<T>(Action<T> action)
        {
            if (!_handled && _value is T typed)
            {
                _handled = true;
                action(typed);
            }
            return this;
        }
    }
}

namespace IR.XF.Standard.Framework.Collections
{
    /// <summary>Hands on to MvvmHelpers' ObservableRangeCollection (AddRange with one notification).</summary>
    public class ObservableRangeCollection<T> : MvvmHelpers.ObservableRangeCollection<T>
    {
        public ObservableRangeCollection()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> collection) : base(collection)
        {
        }
    }
}
