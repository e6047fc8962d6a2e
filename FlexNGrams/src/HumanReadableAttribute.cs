using System;

namespace FlexNGrams
{
	/// <summary>
	/// Attribute used to mark enum values that should return a 
	/// custom string representation.
	/// </summary>
	/// 
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class HumanReadableAttribute : Attribute
	{
		private string resourceName = string.Empty;

		/// <summary>
		/// Initializes a new instance of the HumanReadableAttribute class.
		/// </summary>
		/// <param name="ResourceName">
		/// The resource to use as the human readable name.
		/// </param>
		/// 
		public HumanReadableAttribute(string ResourceName)
		{
			// Without a ResourceManager the converter shows this string as it is. With one, it is
			// used as a resource key, tried only after EnumType.EnumValue.
			resourceName = ResourceName;
		}

		/// <summary>
		/// Gets a string representing the message that should be displayed
		/// as the enum value.
		/// </summary>
		/// 
		public string ResourceName
		{
			get
			{
				return resourceName;
			}
		}
	}
}
