namespace FlexNGrams
{
	/// <summary>
	/// Custom class that represents a human readable value and its enum value.
	/// </summary>
	/// 
	public class HumanReadablePair
	{
		private string humanReadableName;
        /// <summary>
        /// Holds the boxed enum constant read by reflection from its field. Callers unbox it to the
        /// enum type they passed to the converter.
        /// </summary>
        private object value;

		/// <summary>
		/// Gets or sets the string representation of the value.
		/// </summary>
		/// 
		public string HumanReadableName
		{
            get
			{
				return humanReadableName;
			}
			set
			{
				humanReadableName = value;
			}
		}

        /// <summary>
        /// Gets or sets the value of the enum.
        /// The type of the value is not necessarily object - it is up to the caller to determine the type of enum
        /// and set the value accordingly.
        /// </summary>
        /// 
        public object Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }
    }
}
