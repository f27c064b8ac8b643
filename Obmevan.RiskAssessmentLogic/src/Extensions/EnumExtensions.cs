/*
 * Parses enums case-insensitively and reads a member's DescriptionAttribute text, falling back to
 * the member name.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Obmevan.RiskAssessmentLogic.Extensions
{
	public static class EnumExtensions
	{
		public static T TryParseEnum<T>(string value, T defaultValue = default(T)) where T : struct
		{
			T result;
			// Enum.TryParse also accepts numeric strings, so a number can parse to a value with no
			// named member; on failure defaultValue is returned.
			return Enum.TryParse(value, true, out result) ? result : defaultValue;
		}

		public static string GetDescription(this Enum value)
		{
			// The value must be a single named member, since GetField returns null for other
			// values.
			var attributes = (System.ComponentModel.DescriptionAttribute[]) value.GetType().GetField(value.ToString())
				.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
			return attributes.Length == 0 ? value.ToString() : attributes[0].Description;
		}

		/// <summary>
		/// Unlike GetDescription, this handles a null enum and a missing field, returning null and
		/// the name respectively.
		/// </summary>
		public static string GetLocalizedDescription(this Enum @enum)
		{
			if (@enum == null)
				return null;

			string description = @enum.ToString();
			FieldInfo fieldInfo = @enum.GetType().GetField(description);

			if (fieldInfo != null)
			{
				var attributes =
					(System.ComponentModel.DescriptionAttribute[]) fieldInfo.GetCustomAttributes(
						typeof(System.ComponentModel.DescriptionAttribute), false);

				if (attributes != null && attributes.Any())
				{
					return attributes.First().Description;
				}
			}

			return description;
		}
	}
}
