namespace Dranefen.Global.Virality
{
	#region - Using directives -

	#region .NET
	using System;
	#endregion

	#endregion

	#region - MessageGeneratedEventArgs class -
	/// <summary>
	/// The messege generated event arguments.
	/// </summary>
	public class MessageGeneratedEventArgs : EventArgs
	{
		#region - Private fields -
		/// <summary>
		/// Gets the subject.
		/// </summary>
		private string ancSubject;

		/// <summary>
		/// Gets the body.
		/// </summary>
		private string ancBody;
		#endregion

		#region - Constructors -
		/// <summary>
		/// Initializes a new instance of the <see cref="MessageGeneratedEventArgs"/> class.
		/// </summary>
		/// <param name="subject">The message subject.</param>
		/// <param name="body">The message body.</param>
		public MessageGeneratedEventArgs(string subject, string body)
		{
			ancSetSubject(subject);
			ancSetBody(body);
		}
		#endregion

		#region - Public properties -

		#region - Subject -
		/// <summary>
		/// Gets the subject.
		/// </summary>
		public string Subject
		{
			get
			{
				return ancSubject;
			}
		}
		
		/// <summary>
		/// Sets the subject.
		/// </summary>
		/// <param name="value"></param>
		private void ancSetSubject(string value)
		{
			ancSubject = value;
		}
		#endregion

		#region - Body -
		/// <summary>
		/// Gets the body.
		/// </summary>
		public string Body
		{
			get
			{
				return ancBody;
			}
		}
		
		/// <summary>
		/// Sets the body.
		/// </summary>
		/// <param name="value"></param>
		private void ancSetBody(string value)
		{
			ancBody = value;
		}
		#endregion

		#endregion
	}
	#endregion
}
