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
		private string subject;

		/// <summary>
		/// Gets the body.
		/// </summary>
		private string body;
		#endregion

		#region - Constructors -
		/// <summary>
		/// Initializes a new instance of the <see cref="MessageGeneratedEventArgs"/> class.
		/// </summary>
		/// <param name="subject">The message subject.</param>
		/// <param name="body">The message body.</param>
		public MessageGeneratedEventArgs(string subject, string body)
		{
			SetSubject(subject);
			SetBody(body);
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
				return subject;
			}
		}
		
		/// <summary>
		/// Sets the subject.
		/// </summary>
		/// <param name="value"></param>
		private void SetSubject(string value)
		{
			subject = value;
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
				return body;
			}
		}
		
		/// <summary>
		/// Sets the body.
		/// </summary>
		/// <param name="value"></param>
		private void SetBody(string value)
		{
			body = value;
		}
		#endregion

		#endregion
	}
	#endregion
}
