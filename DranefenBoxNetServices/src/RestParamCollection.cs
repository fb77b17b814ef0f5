using System.Collections.Generic;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// An ordered list of <see cref="RestParameter"/>, in which a name may repeat.
	/// </summary>
	public class RestParamCollection : List<RestParameter>
	{
		/// <summary>
		/// Adds a parameter.
		/// </summary>
		/// <param name="name">Parameter name.</param>
		/// <param name="value">Parameter value.</param>
		public void Add(string name, string value)
		{
			this.Add(new RestParameter(name, value));
		}
	}
}
