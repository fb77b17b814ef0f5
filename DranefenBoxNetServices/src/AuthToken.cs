using System;


namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// AuthServices service returns this object when user authenticates itself.
	/// </summary>
	[Serializable]
	public class AuthToken
	{
		/// <summary>
		/// Object constructor.
		/// </summary>
		/// <param name="ticket">Request ticket associated with this token.</param>
		/// <param name="authTokenString">Authentication token.</param>
		/// <param name="user">User associated with authentication token.</param>
		public AuthToken(String ticket, String authTokenString, SoapUser user)
		{
			// The constructor only stores the given values. Any of them may be null: a
			// registration token has no ticket.
			this.SetAuthToken(authTokenString);
			this.SetTicket(ticket);
			this.SetUser(user);
		}

		/// <summary>
		/// Null when the token came from new-account registration rather than a ticket login.
		/// </summary>
		private String _ticket;
		/// <summary>
		/// Gets the request ticket associated with this token.
		/// </summary>
		public String Ticket
		{
			get
			{
				return this._ticket;
			}
		}

		private void SetTicket(String value)
		{
			this._ticket = value;
		}

		private String _authTokenString;
		/// <summary>
		/// gets the authentication token.
		/// </summary>
		public String AuthTokenString
		{
			get
			{
				return this._authTokenString;
			}
		}
		
		private void SetAuthToken(String value)
		{
			this._authTokenString = value;
		}

		private SoapUser _user;
		/// <summary>
		/// gets the user associated with authentication token.
		/// </summary>
		public SoapUser User
		{
			get
			{
				return this._user;
			}
		}

		private void SetUser(SoapUser value)
		{
			this._user = value;
		}		
	}
}
