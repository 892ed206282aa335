/*
 * Lists an enum's members by reflection over its public static fields, either as localized
 * FieldItem pairs or as boxed Enum values.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Reflection;

namespace CalvaVo.FieldSoftware
{
	public static class EnumExtensions
	{
		public static IEnumerable<FieldItem<T>> ToFieldItem<T> (ResourceManager resourceManager, CultureInfo culture) where T : struct, IConvertible
		{
			// The instance argument is ignored for static fields, and Distinct below drops
			// aliases, so the members A = 1 and B = 1 yield one item.
			T valueType = default(T);

			// GetFields restricted to public static fields returns only those fields, which for an enum
			// are its members.
			return (from fieldInfo in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static)
                    select (T) fieldInfo.GetValue(valueType)).Distinct().Select(item => new FieldItem<T>(item, resourceManager.GetEnumString(item, culture))).ToList();
		}

		public static IEnumerable<Enum> GetEnumValues (this Enum enumeration)
		{
			List<Enum> enumValues = new List<Enum> ();
			// Unlike ToFieldItem this keeps aliases, giving one entry per declared member in the
			// order GetFields returns them.
			foreach (var info in enumeration.GetType().GetFields(BindingFlags.Public | BindingFlags.Static)) {
				enumValues.Add ((Enum)info.GetValue (enumeration));
			}

			return enumValues;
		}
	}
}
