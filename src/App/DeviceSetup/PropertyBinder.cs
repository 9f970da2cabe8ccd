/*
 * Sets and reads an object's properties by name through reflection. The setter converts the
 * incoming value to the property's type. A nullable property is treated as its underlying type,
 * and it is cleared when the value is null or blank.
 */
using System;
using System.Reflection;
using Custom.CeScannerAPI;
using Nini.Ini;
using Nini.Util;

namespace App.DeviceSetup
{
	internal sealed class PropertyBinder
	{
		private Assembly assembly;

		private object instance;

		private void SetPropertyValue(object target, string propertyName, object value)
		{
			if (target == null)
			{
				return;
			}
			if (CeScannerAPIException.IsNullOrEmpty<string>(propertyName, 917, 967))
			{
				return;
			}
			Type targetType = ArgvParser.GetObjectType<object>(target, 1009, 'Ϊ');
			PropertyInfo property = IniSectionCollection.GetPropertyInfo<Type, string>(targetType, propertyName, '\u008F', 130);
			if (!ScannerCardData.PropertiesDiffer<PropertyInfo, PropertyInfo>(property, null, 583, 'ɸ'))
			{
				return;
			}
			if (!IniDocument.CanWrite<PropertyInfo>(property, 915, 'β'))
			{
				return;
			}
			Type propertyType = ScannerCardData.GetPropertyType<PropertyInfo>(property, 'į', 262);
			if (ScannerCardData.IsGenericType<Type>(propertyType, 481, 450)
				&& IniSection.IsSameType<Type, Type>(IniWriter.GetGenericTypeDefinition<Type>(propertyType, 'h', '}'), typeof(Nullable<>), '·', 191))
			{
				// A null value, or a whitespace-only string from the helper, stores null instead
				// of attempting a conversion that would fail.
				if (value == null
					|| string.IsNullOrWhiteSpace(ScannerCardData.ScannerCardDataPoint.ConvertToString<object>(value, 764, 'ʫ')))
				{
					property.SetValue(target, null, null);
					return;
				}
				// From here on, the conversion targets the underlying type, e.g. int for an int?
				// property.
				propertyType = propertyType.GetGenericArguments()[0];
			}
			// Only IConvertible types are converted, e.g. the string "42" becomes 42 for an int
			// property. Other types get the value unchanged, and SetValue throws if it does not
			// fit.
			if (typeof(IConvertible).IsAssignableFrom(propertyType))
			{
				value = Convert.ChangeType(value, propertyType);
			}
			property.SetValue(target, value, null);
		}

		private object GetPropertyValue(object target, string propertyName)
		{
			// Has none of the setter's guards, so a null target or a missing property is not
			// screened out here.
			return IniSectionCollection.GetPropertyInfo<Type, string>(ArgvParser.GetObjectType<object>(target, 846, '̕'), propertyName, 'ʥ', 680).GetValue(target, null);
		}
	}
}
