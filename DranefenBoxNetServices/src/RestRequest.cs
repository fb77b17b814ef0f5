using System;
using System.Text;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// One REST call: the action and its parameters, written as the query string of the request.
	/// </summary>
	public class RestRequest
	{
		private string action;
		private RestParamCollection parameters = new RestParamCollection();

		/// <summary>
		/// <see cref="RestRequest"/> constructor
		/// </summary>
		/// <param name="action">Name of the API action.</param>
		public RestRequest(string action)
		{
			this.action = action;
		}

		/// <summary>
		/// Adds a parameter. A name may be added more than once (e.g. "params[]"), and a null
		/// value is sent empty.
		/// </summary>
		/// <param name="name">Parameter name.</param>
		/// <param name="value">Parameter value.</param>
		public void AddParameter(string name, string value)
		{
			this.parameters.Add(name, value);
		}

		/// <summary>
		/// Returns the query string: action=&lt;action&gt;&amp;name=value..., every part URL-encoded.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("action=").Append(Uri.EscapeDataString(this.action));
			foreach (RestParameter p in this.parameters)
			{
				sb.Append('&').Append(Uri.EscapeDataString(p.Name)).Append('=').Append(Uri.EscapeDataString(p.Value ?? string.Empty));
			}
			return sb.ToString();
		}
	}
}
