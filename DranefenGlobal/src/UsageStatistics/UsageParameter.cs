namespace Dranefen.Global.UsageStatistics
{
	#region - Using directives -

	#region .NET

	#endregion

	#endregion

	#region - UsageParameter class -
	/// <summary>
	/// The representation of the description of a usage.
	/// </summary>
	public class UsageParameter
	{
		#region - Private fields -
		/// <summary>
		/// Name.
		/// </summary>
		private string parameterName;
		
		/// <summary>
		/// Value.
		/// </summary>
		private string parameterValue;

		#endregion

		#region - Constructors -
		/// <summary>
		/// Initializes a new instance of the <see cref="UsageParameter"/> class.
		/// </summary>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="value">The value of the parameter.</param>
		public UsageParameter(string name, string value)
		{
			// Both strings are later inserted into the event text exactly as given.
			SetName(name);
			SetValue(value);
		}
		#endregion

		#region - Public properties -

		#region - Name -
		/// <summary>
		/// Gets the name of the parameter.
		/// </summary>
		public string Name
		{
			get
			{
				return parameterName;
			}
		}
		
		/// <summary>
		/// Sets the name of the parameter.
		/// </summary>
		/// <param name="value"></param>
		private void SetName(string value)
		{
			parameterName = value;
		}
		#endregion

		#region - Value -
		/// <summary>
		/// Gets the value of the parameter.
		/// </summary>
		public string Value
		{
			get
			{
				return parameterValue;
			}
		}
		
		/// <summary>
		/// Sets the value of the parameter.
		/// </summary>
		/// <param name="value"></param>
		private void SetValue(string value)
		{
			parameterValue = value;
		}
		#endregion

		#endregion
	}
	#endregion
}
