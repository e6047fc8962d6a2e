using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace FlexNGrams
{
	/// <summary>
	/// Helper class that converts enumeration values to human-readable text.
	/// </summary>
	/// <remarks>
	/// Contains a method to convert an enum to an ArrayList of HumanReadablePair objects. 
	/// Each object has two properties: a string human readable property and a value.
	/// In addition, the class has other methods for returning strings representing a
	/// specific enum element.
	/// 
	/// If the ResourceManager parameter is NULL, any enum element that contains a
	/// HumanReadableAttribute will return the string specified in the attribute; other
	/// elements return a string that looks like EnumType.EnumValue.
	/// 
	/// If the ResourceManager parameter is not NULL, then the converter first attempts to find a
	/// string named like EnumType.EnumValue, then the resource named in the HumanReadableAttribute.
	/// If no string is found, the converter returns a string that looks like EnumType.EnumValue.
	/// </remarks>
	public abstract class EnumToHumanReadableConverter
	{
		/// <summary>
		/// Every enum carries a public instance field with this name that stores the underlying
		/// number. GetFields returns it alongside the named constants, so it must never become a
		/// pair.
		/// </summary>
		private const string skipValue = "value__";

		/// <summary>
		/// Converts an enumeration type to an ArrayList of HumanReadablePair objects.
		/// </summary>
		/// <param name="enumType">The type of enumeration to convert.</param>
		/// <param name="resourceManager">
		/// ResourceManager containing strings to use for enum values. Use EnumType.EnumValue
		/// to specifiy the string to match up with the enum value.</param>
		/// <param name="cultureInfo">Culture information used to display the enum string.</param>
		/// <returns>
		/// An ArrayList containing one HumanReadablePair object for each enum value
		/// in the specified enumeration.
		/// </returns>
		public static ArrayList Convert(System.Type enumType, System.Resources.ResourceManager resourceManager, System.Globalization.CultureInfo cultureInfo)
		{
			// A null enumType fails here with NullReferenceException. A non-enum type gets
			// ArgumentOutOfRangeException, not ArgumentException.
			if(!enumType.IsEnum)
			{
				ThrowNotEnumException("enumType", "The type must be enum");
			}

			// For an enum this is the zero value. It is only handed to GetValue, which ignores the
			// instance when reading the static constant fields.
			object blankEnumType = System.Activator.CreateInstance(enumType);

			ArrayList list = new ArrayList();

			FieldInfo[] fields = enumType.GetFields();

			// Each named constant yields one pair, so aliases that share a number appear once per
			// name.
			foreach(FieldInfo currentField in fields)
			{
				if(skipValue != currentField.Name)
				{
					list.Add(CreatePairFor(enumType, blankEnumType, currentField, resourceManager, cultureInfo));
				}
			}

			return(list);
		}

		/// <summary>
		/// Converts an enumeration type to an ArrayList of HumanReadablePair objects.
		/// </summary>
		/// <param name="enumType">The type of enumeration to convert.</param>
		/// <param name="resourceManager">
		/// ResourceManager containing strings to use for enum values. Use EnumType.EnumValue
		/// to specifiy the string to match up with the enum value.</param>
		/// <returns>
		/// An ArrayList containing one HumanReadablePair object for each enum value
		/// in the specified enumeration.
		/// </returns>
		public static ArrayList Convert(System.Type enumType, System.Resources.ResourceManager resourceManager)
		{
			return(Convert(enumType, resourceManager, null));
		}

		/// <summary>
		/// Converts an enumeration type to an ArrayList of HumanReadablePair objects.
		/// </summary>
		/// <param name="enumType">The type of enumeration to convert.</param>
		/// <returns>
		/// An ArrayList containing one HumanReadablePair object for each enum value
		/// in the specified enumeration.
		/// </returns>
		public static ArrayList Convert(System.Type enumType)
		{
			return(Convert(enumType, null, null));
		}

		/// <summary>
		/// Returns a string to represent the enum instance using a ResourceManager and CultureInfo object.
		/// </summary>
		/// <param name="enumInstance">The enum instance used to find the string representation.</param>
		/// <param name="resourceManager">
		/// ResourceManager containing strings to use for enum values. Use EnumType.EnumValue
		/// to specifiy the string to match up with the enum value.
		/// </param>
		/// <param name="cultureInfo">Culture information used to display the enum string.</param>
		/// <returns>
		/// A string representing the enum value.
		/// </returns>
		public static string StringFor(object enumInstance, ResourceManager resourceManager, CultureInfo cultureInfo)
		{
			if(enumInstance == null)
			{
				throw new ArgumentNullException("enumInstance");
			}

			Type enumType = enumInstance.GetType();

			if(false == enumType.IsEnum)
			{
				ThrowNotEnumException("enumInstance", "The parameter must be of type enumeration");
			}

			// For a defined constant this is its name. For an undefined number or a flag
			// combination such as "Read, Write", no field matches, and the loop falls through to
			// the EnumType.Value form.
			string enumValue = enumInstance.ToString();

			FieldInfo[] fields = enumType.GetFields();

			foreach(FieldInfo currentField in fields)
			{
				if(skipValue != currentField.Name && enumValue == currentField.Name)
				{
					return(CreatePairFor(enumType, enumInstance, currentField, resourceManager, cultureInfo).HumanReadableName);
				}
			}

			// Example: an undefined 5 of an enum named Color gives "Color.5".
			return(FormatEnumValue(enumType, enumInstance));
		}

		/// <summary>
		/// Returns a string to represent the enum instance using a ResourceManager.
		/// </summary>
		/// <param name="enumInstance">The enum instance used to find the string representation.</param>
		/// <param name="resourceManager">
		/// ResourceManager containing strings to use for enum values. Use EnumType.EnumValue
		/// to specifiy the string to match up with the enum value.
		/// </param>
		/// <returns>
		/// A string representing the enum value.
		/// </returns>
		public static string StringFor(object enumInstance, ResourceManager resourceManager)
		{
			return(StringFor(enumInstance, resourceManager, null));
		}

		/// <summary>
		/// Returns a string to represent the enum instance.
		/// </summary>
		/// <param name="enumInstance">The enum instance used to find the string representation.</param>
		/// <returns>
		/// A string representing the enum value.
		/// </returns>
		public static string StringFor(object enumInstance)
		{
			return(StringFor(enumInstance, null, null));
		}

		private static HumanReadablePair CreatePairFor(System.Type enumType, object enumInstance, FieldInfo field, ResourceManager resourceManager, CultureInfo cultureInfo)
		{
			HumanReadableAttribute attribute = Attribute.GetCustomAttribute(field, typeof(HumanReadableAttribute)) as HumanReadableAttribute;

			HumanReadablePair pair = new HumanReadablePair();
			// The field is static, so the instance argument plays no part; the result is the boxed
			// constant.
			pair.Value = field.GetValue(enumInstance);

			if(resourceManager == null)
			{
				if(attribute == null)
				{
					pair.HumanReadableName = FormatEnumValue(enumType, pair.Value);
				}
				else
				{
					pair.HumanReadableName = attribute.ResourceName;
				}
			}
			else
			{
				// Looked up first, so an EnumType.EnumValue resource overrides the attribute. A
				// null cultureInfo means the current UI culture.
				pair.HumanReadableName = resourceManager.GetString(FormatEnumValue(enumType, pair.Value), cultureInfo);

				if(pair.HumanReadableName == null && attribute != null)
				{
					// A null cultureInfo here also means the current UI culture.
					pair.HumanReadableName = resourceManager.GetString(attribute.ResourceName, cultureInfo);
				}

				// The last fallback means the resource branch never returns a null name.
				if(pair.HumanReadableName == null)
				{
					pair.HumanReadableName = FormatEnumValue(enumType, pair.Value);
				}
			}

			return(pair);
		}

		private static string FormatEnumValue(System.Type enumType, object enumValue)
		{
			// Uses the short type name only, without namespace or declaring type, e.g.
			// "Color.Red".
			return(string.Format("{0}.{1}", enumType.Name, enumValue));
		}

		private static void ThrowNotEnumException(string parameterName, string message)
		{
			throw new ArgumentOutOfRangeException(parameterName, message);
		}
	}
}
