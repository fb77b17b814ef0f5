using System;

namespace Dranefen.Global
{
	/// <summary>
	/// Stands for an unhandled exception event that carried no exception object.
	/// </summary>
	public class UnknownException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UnknownException"/> class.
		/// </summary>
		public UnknownException()
			: base("An unknown error has occurred.")
		{
		}
	}
}
