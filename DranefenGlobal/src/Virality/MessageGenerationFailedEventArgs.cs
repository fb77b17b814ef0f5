using System;

namespace Dranefen.Global.Virality
{
	#region - MessageGenerationFailedEventArgs class -
	/// <summary>
	/// The messege generation failed event arguments.
	/// </summary>
	public class MessageGenerationFailedEventArgs : EventArgs
	{
		#region - Private fields -
		/// <summary>
		/// The code.
		/// </summary>
		private int code;

		/// <summary>
		/// The error.
		/// </summary>
		private string error;
		#endregion

		#region - Constructors -
		/// <summary>
		/// Initializes a new instance of the <see cref="MessageGenerationFailedEventArgs"/> class.
		/// </summary>
		/// <param name="code">The error code.</param>
		/// <param name="error">The error message.</param>
		public MessageGenerationFailedEventArgs(int code, string error)
		{
			// Code and message are set once here; both are read-only afterwards, and a null
			// message is kept as given.
			SetCode(code);
			SetError(error);
		}
		#endregion

		#region - Public properties -

		#region - Code -
		/// <summary>
		/// Gets the code.
		/// </summary>
		public int Code
		{
			get
			{
				return code;
			}
		}
		
		/// <summary>
		/// Sets the code.
		/// </summary>
		/// <param name="value"></param>
		private void SetCode(int value)
		{
			code = value;
		}
		#endregion

		#region - Error -
		/// <summary>
		/// Gets the error.
		/// </summary>
		public string Error
		{
			get
			{
				return error;
			}
		}
		
		/// <summary>
		/// Sets the error.
		/// </summary>
		/// <param name="value"></param>
		private void SetError(string value)
		{
			error = value;
		}
		#endregion

		#endregion
	}

	#endregion
}
