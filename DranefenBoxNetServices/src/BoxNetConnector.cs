/*
 * Wraps a REST API whose replies are XML. Every public call that talks to the server builds a
 * RestRequest named for an API action, adds its query parameters and passes it through
 * ProcessResponse. ProcessResponse can add the stored auth token, turns the request into a GET URL
 * on WebServices.RESTServer carrying the API key, downloads the body and deserializes it into the
 * response class the caller names. Each call then compares the response Status with that action's
 * success code and either returns the payload or throws a BoxNetException built from the status.
 * Login runs GetTicket, sends the user to GetAuthUrl, then trades the ticket in GetAuthToken; of
 * the calls that reach the server, only the two ticket calls skip the token.
 */
using System;
using System.Globalization;
using System.Net;
using System.Xml.Serialization;
using System.IO;
namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Holds the API key and auth token given to the constructor, plus a timeout and a proxy; every
	/// setter is private, and Proxy is never assigned here, so it stays null and requests keep
	/// their default proxy.
	/// </summary>
	public class BoxNetConnector
	{
		/*******************************************************************
		 * This is the list of API calls that are currently available
		/ *****************************************************************/

		public string UserAgents { get { return "C# sample application"; } }
		// Used to fetch an authentication ticket
		public string GetTicket()
		{
			RestRequest restRequest = new RestRequest("get_ticket");
			// Passes false so no Authorization parameter is added, because a ticket is requested
			// before any token exists.
			GetTicketResponse restResponse = (GetTicketResponse)this.ProcessResponse(restRequest, false, typeof(GetTicketResponse));

			// get_ticket_ok is the only accepted status; any other status, including an unlisted
			// one, becomes a BoxNetException.
			if (restResponse.Status == "get_ticket_ok")
				return restResponse.Ticket;
			else
				throw new BoxNetException(restResponse.Status);
		}
		public string GetAuthUrl(string ticket)
		{
			string authUrlFormat = "{0}/authorize?ticket={1}";
			// Makes no request and only fills the template, e.g. ticket abc gives
			// {Login}/authorize?ticket=abc, the page where the user approves the ticket.
			return string.Format(authUrlFormat, WebServices.Login, ticket);
		}
		// Used to authenticate with an auth ticket
		public AuthToken GetAuthToken(string ticket)
		{
			RestRequest restRequest = new RestRequest("get_auth_token");
			// The ticket from GetTicket is the only credential sent here; the returned token, the
			// ticket and the user are bundled into one AuthToken.
			restRequest.AddParameter("ticket", ticket);
			GetAuthTokenResponse restResponse = (GetAuthTokenResponse)this.ProcessResponse(restRequest, false, typeof(GetAuthTokenResponse));

			if (restResponse.Status == "get_auth_token_ok")
				return new AuthToken(ticket,
									 restResponse.AuthToken,
									 restResponse.User);
			else
				throw new BoxNetException(restResponse.Status);
		}
		// Used to create a new folder
		public SoapFolder CreateFolder(string parentId, string name, long share)
		{
			//*share should be  1 or 0
			RestRequest restRequest = new RestRequest("create_folder");

			// parentId is already a string, and string.ToString(IFormatProvider) returns it
			// unchanged, so the id is sent as given.
			restRequest.AddParameter("parent_id", parentId.ToString(CultureInfo.InvariantCulture));
			restRequest.AddParameter("name", name);
			// The long is written with invariant culture, e.g. 1 gives "1", so no locale-specific
			// digit grouping reaches the URL.
			restRequest.AddParameter("share", share.ToString(CultureInfo.InvariantCulture));

			var restResponse = (CreateFolderResponse)this.ProcessResponse(restRequest, typeof(CreateFolderResponse));

			if (restResponse.Status == "create_ok")
			{
				return restResponse.Folder;
			}
			else
			{
				throw new BoxNetException(restResponse.Status);
			}
		}

		// Used to get the account tree
		public FolderTree GetAccountTree(long folderId, string[] parameters)
		{
			RestRequest restRequest = new RestRequest("get_account_tree");

			restRequest.AddParameter("folder_id", folderId.ToString(CultureInfo.InvariantCulture));
			// Each entry in parameters is forwarded as its own params[] value, and the call
			// refuses to run unless one of them is exactly "nozip": {"onelevel","nozip"} passes,
			// while {"onelevel"} throws NotSupportedException before any request is sent. A null
			// array throws in the loop.
			Boolean nozipMissing = true;
			foreach (string p in parameters)
			{
				if (p == "nozip")
				{
					nozipMissing = false;
				}
				restRequest.AddParameter("params[]", p);
			}
			if (nozipMissing) throw new NotSupportedException("NoZip option must be used.");
			GetAccountTreeResponse restResponse = (GetAccountTreeResponse)this.ProcessResponse(restRequest, typeof(GetAccountTreeResponse));

			// Only listing_ok returns the tree; any other status throws.
			if (restResponse.Status == "listing_ok")
			{
				return restResponse.Tree;
			}
			else
			{
				throw new BoxNetException(restResponse.Status);
			}
		}

		// Used to get your tags
		public Tag[] ExportTags(string sid)
		{
			RestRequest restRequest = new RestRequest("export_tags");

			restRequest.AddParameter("sid", sid);

			ExportTagsResponse restResponse = (ExportTagsResponse)this.ProcessResponse(restRequest, typeof(ExportTagsResponse));

			if (restResponse.Status == "export_ok")
			{
				return restResponse.Tags;
			}
			else
			{
				throw new BoxNetException(restResponse.Status);
			}
		}

		// Used to move a file or a folder to another folder
		public bool Move(string target, long targetId, long destinationId)
		{
			RestRequest restRequest = new RestRequest("move");

			restRequest.AddParameter("target", target);
			restRequest.AddParameter("target_id", targetId.ToString(CultureInfo.InvariantCulture));
			restRequest.AddParameter("destination_id", destinationId.ToString(CultureInfo.InvariantCulture));

			// Calls that only report a status deserialize into ResponseBase; their bool result is
			// always true because every other status throws.
			ResponseBase restResponse = (ResponseBase)this.ProcessResponse(restRequest, typeof(ResponseBase));

			if (restResponse.Status == "m_ok")
			{
				return true;
			}
			else
			{
				throw new BoxNetException(restResponse.Status);
			}
		}

		// Used to rename a file or a folder
		public bool Rename(string target, long targetId, string newName)
		{
			RestRequest restRequest = new RestRequest("rename");

			restRequest.AddParameter("target", target);
			restRequest.AddParameter("target_id", targetId.ToString(CultureInfo.InvariantCulture));
			restRequest.AddParameter("new_name", newName);

			ResponseBase restResponse = (ResponseBase)this.ProcessResponse(restRequest, typeof(ResponseBase));

			if (restResponse.Status == "r_ok")
			{
				return true;
			}
			else
			{
				throw new BoxNetException(restResponse.Status);
			}
		}

		// Used to delete a file or a folder
		public bool Delete(string target, string targetId)
		{
			RestRequest restRequest = new RestRequest("delete");

			restRequest.AddParameter("target", target);
			restRequest.AddParameter("target_id", targetId.ToString(CultureInfo.InvariantCulture));

			ResponseBase restResponse = (ResponseBase)this.ProcessResponse(restRequest, typeof(ResponseBase));

			if (restResponse.Status == "d_ok")
			{
				return true;
			}
			else
			{
				throw new BoxNetException(restResponse.Status);
			}
		}

		// Used to share publicly a folder/file
		public string PublicShare(string target, long targetId, string password, string message, string[] emails)
		{
			RestRequest restRequest = new RestRequest("public_share");

			restRequest.AddParameter("target", target);
			restRequest.AddParameter("target_id", targetId.ToString(CultureInfo.InvariantCulture));
			restRequest.AddParameter("password", password);
			restRequest.AddParameter("message", message);

			// A null emails array adds no recipients; each address becomes a separate recipients[]
			// entry, so three addresses give three repeated parameters.
			if (emails != null)
			{
				foreach (string email in emails)
				{
					restRequest.AddParameter("recipients[]", email);
				}
			}

			PublicShareResponse restResponse = (PublicShareResponse)this.ProcessResponse(restRequest, typeof(PublicShareResponse));
			if (restResponse.Status == "s_ok")
			{
				// On s_ok the result is the public name the service assigned to the shared item.
				return restResponse.PublicName;
			}
			else
			{
				throw new BoxNetException(restResponse.Status);
			}
		}

		// Used to unshare publicly a folder/file
		public bool PublicUnshare(string target, long targetId)
		{
			RestRequest restRequest = new RestRequest("public_unshare");

			restRequest.AddParameter("target", target);
			restRequest.AddParameter("target_id", targetId.ToString(CultureInfo.InvariantCulture));

			ResponseBase restResponse = (ResponseBase)this.ProcessResponse(restRequest, typeof(ResponseBase));

			if (restResponse.Status == "s_unshared")
			{
				return true;
			}
			else
			{
				throw new BoxNetException(restResponse.Status);
			}
		}

		// Used to private share a folder/file
		public bool PrivateShare(string target, long targetId, string message, string[] emails, bool notify)
		{
			RestRequest restRequest = new RestRequest("private_share");

			restRequest.AddParameter("target", target);
			restRequest.AddParameter("target_id", targetId.ToString(CultureInfo.InvariantCulture));
			restRequest.AddParameter("message", message);
			// The flag is sent as "1" or "0".
			restRequest.AddParameter("notify", notify ? "1" : "0");

			if (emails != null)
			{
				foreach (string email in emails)
				{
					restRequest.AddParameter("recipients[]", email);
				}
			}

			ResponseBase restResponse = (ResponseBase)this.ProcessResponse(restRequest, typeof(ResponseBase));

			if (restResponse.Status == "s_ok")
			{
				return true;
			}
			else
			{
				throw new BoxNetException(restResponse.Status);
			}
		}

		// Used to add a file in the My Files Recently added list and to link it to folder and set tags
		public bool AddToMyBox(long fileId, string publicName, long folderId, string[] tags)
		{
			RestRequest restRequest = new RestRequest("add_to_mybox");

			restRequest.AddParameter("file_id", fileId.ToString(CultureInfo.InvariantCulture));
			restRequest.AddParameter("public_name", publicName);
			restRequest.AddParameter("folder_id", folderId.ToString(CultureInfo.InvariantCulture));

			// A null tags array sends the request with no tags_list[] entries.
			if (tags != null)
			{
				foreach (string tag in tags)
				{
					restRequest.AddParameter("tags_list[]", tag);
				}
			}

			ResponseBase restResponse = (ResponseBase)this.ProcessResponse(restRequest, typeof(ResponseBase));

			if (restResponse.Status == "atmb_ok")
			{
				return true;
			}
			else
			{
				throw new BoxNetException(restResponse.Status);
			}
		}

		// Used to add tags
		public bool AddToTag(string[] tags, string target, long targetId)
		{
			RestRequest restRequest = new RestRequest("add_to_tag");

			restRequest.AddParameter("target", target);
			restRequest.AddParameter("target_id", targetId.ToString(CultureInfo.InvariantCulture));

			if (tags != null)
			{
				foreach (string tag in tags)
				{
					restRequest.AddParameter("tags_list[]", tag);
				}
			}

			ResponseBase restResponse = (ResponseBase)this.ProcessResponse(restRequest, typeof(ResponseBase));

			if (restResponse.Status == "atmb_ok")
			{
				return true;
			}
			else
			{
				throw new BoxNetException(restResponse.Status);
			}
		}

		// Used to get the information of a file
		public FileInformation GetFileInfo(long fileId)
		{
			RestRequest restRequest = new RestRequest("get_file_info");

			restRequest.AddParameter("file_id", fileId.ToString(CultureInfo.InvariantCulture));
			GetFileInfoResponse restResponse = (GetFileInfoResponse)this.ProcessResponse(restRequest, typeof(GetFileInfoResponse));

			if (restResponse.Status == "info_ok")
			{
				return restResponse.Info;
			}
			else
			{
				throw new BoxNetException(restResponse.Status);
			}
		}

		// Used to set a file or folder description.
		public bool SetDescription(string target, string targetId, string description)
		{
			RestRequest restRequest = new RestRequest("set_description");
			restRequest.AddParameter("target", target);
			restRequest.AddParameter("target_id", targetId.ToString(CultureInfo.InvariantCulture));
			restRequest.AddParameter("description", description);

			ResponseBase restResponse = (ResponseBase)this.ProcessResponse(restRequest, typeof(ResponseBase));

			if (restResponse.Status == "sd_ok")
			{
				return true;
			}
			else
			{
				throw new BoxNetException(restResponse.Status);
			}
		}

		// Used to send an email requesting friends
		public bool RequestFriends(string message, string[] emails, string[] parameters)
		{
			RestRequest restRequest = new RestRequest("request_friends");

			restRequest.AddParameter("message", message);

			if (emails != null)
			{
				foreach (string email in emails)
				{
					restRequest.AddParameter("recipients[]", email);
				}
			}
			// Same rule as GetAccountTree: parameters must hold "nozip" or NotSupportedException
			// is thrown, after the recipients are added but before anything is sent.
			Boolean nozipMissing = true;
			foreach (string p in parameters)
			{
				if (p == "nozip")
				{
					nozipMissing = false;
				}
				restRequest.AddParameter("params[]", p);
			}
			if (nozipMissing) throw new NotSupportedException("NoZip option must be used.");

			ResponseBase restResponse = (ResponseBase)this.ProcessResponse(restRequest, typeof(GetFriendsResponse));

			if (restResponse.Status == "ru_ok")
			{
				return true;
			}
			else
			{
				throw new BoxNetException(restResponse.Status);
			}
		}

		// Used to get your friends
		public Friend[] GetFriends(string[] parameters)
		{
			RestRequest restRequest = new RestRequest("get_friends");
			Boolean nozipMissing = true;
			foreach (string p in parameters)
			{
				if (p == "nozip")
				{
					nozipMissing = false;
				}
				restRequest.AddParameter("params[]", p);
			}
			if (nozipMissing) throw new NotSupportedException("NoZip option must be used.");

			GetFriendsResponse restResponse = (GetFriendsResponse)this.ProcessResponse(restRequest, typeof(GetFriendsResponse));

			// ru_update is the success status here, and the friend array comes from inside the
			// response's container object.
			if (restResponse.Status == "ru_update")
			{
				return restResponse.FriendsContainer.Friends;
			}
			else
			{
				throw new BoxNetException(restResponse.Status);
			}
		}

		// Used to logout
		public bool Logout()
		{
			RestRequest restRequest = new RestRequest("logout");

			ResponseBase restResponse = (ResponseBase)this.ProcessResponse(restRequest, typeof(ResponseBase));

			if (restResponse.Status == "logout_ok")
			{
				return true;
			}
			else
			{
				throw new BoxNetException(restResponse.Status);
			}
		}

		// Used to register a new user
		public NewUserInfo RegisterNewUser(string login, string password)
		{
			RestRequest restRequest = new RestRequest("register_new_user");
			restRequest.AddParameter("login", login);
			restRequest.AddParameter("password", password);

			RegisterNewUserResponse restResponse = (RegisterNewUserResponse)this.ProcessResponse(restRequest, typeof(RegisterNewUserResponse));

			// On success the new user's token and user record are returned together in
			// NewUserInfo.
			if (restResponse.Status == "register_new_user_ok")
				return new NewUserInfo(restResponse.AuthToken, restResponse.User);
			else
				throw new BoxNetException(restResponse.Status);
		}

		// Used to verify registration email
		public bool VerifyRegistrationEmail(string login)
		{
			RestRequest restRequest = new RestRequest("verify_registration_email");
			restRequest.AddParameter("login", login);
			ResponseBase restResponse = (ResponseBase)this.ProcessResponse(restRequest, typeof(ResponseBase));

			if (restResponse.Status == "verify_registration_email_ok")
				return true;
			else
				throw new BoxNetException(restResponse.Status);
		}

		// Used to get a download url
		public string GetFileLink(long fileId)
		{
			string downloadUrlFormat = "{0}/download/{1}/{2}";
			// Makes no request: the stored auth token and the invariant-culture file id go into
			// the path, e.g. token t and id 42 give {RESTServer}/download/t/42.
			return string.Format(downloadUrlFormat, WebServices.RESTServer, this.AuthToken, fileId.ToString(CultureInfo.InvariantCulture));
		}
		public string GetPrivateFolderUrl(string folderId)
		{
			// Joins the login base address and the folder id with a slash, e.g. id 7 gives
			// {Login}/7.
			return string.Format("{0}/{1}", WebServices.Login, folderId);
		}

		/*******************************************************************
		 * This section is the default conector
		/ *****************************************************************/
		private WebProxy _proxy;
		// Proxy to use for web requests
		public WebProxy Proxy { get { return _proxy; } private set { _proxy = value; } }
		/// <summary>
		/// Milliseconds, handed directly to HttpWebRequest.Timeout.
		/// </summary>
		private int _timeout;
		public int HttpTimeout { get { return _timeout; } private set { _timeout = value; } }
		private string _apiKey;
		// API Key
		public string ApiKey { get { return _apiKey; } private set { _apiKey = value; } }
		private string _authToken;
		// Use this authentication token in queries requiring it
		public string AuthToken { get { return _authToken; } private set { _authToken = value; } }
		public BoxNetConnector(string apiKey, string authToken)
		{
			this.ApiKey = apiKey;
			this.AuthToken = authToken;
			// 30000 ms is the timeout for every request; nothing else in this class changes it.
			this.HttpTimeout = 30000;//30 seconds for timeout
		}
		private string ProcessResponse(RestRequest restRequest)
		{
			return ProcessResponse(restRequest, true);
		}
		private string ProcessResponse(RestRequest restRequest, bool includeAuthTokenHeader)
		{
			// The token is added as a request parameter named Authorization, not as an HTTP
			// header; it has to be added before FormatRequestObject reads the parameters through
			// RestRequest.ToString().
			if (includeAuthTokenHeader)
				restRequest.AddParameter("Authorization", this.AuthToken);
			//Format the request object into a URL

			string url = FormatRequestObject(restRequest);
			return ProcessWebRequest(url);
		}
		private object ProcessResponse(RestRequest restRequest, Type responseClass)
		{
			return ProcessResponse(restRequest, true, responseClass);
		}
		private object ProcessResponse(RestRequest restRequest, bool includeAuthTokenHeader, Type responseClass)
		{
			// Chains the two steps, fetching the raw text and then deserializing it into
			// responseClass; a body that doesn't match responseClass makes XmlSerializer throw
			// InvalidOperationException.
			return ProcessXmlResponse(ProcessResponse(restRequest, includeAuthTokenHeader), responseClass);
		}

		// Builds the request URL from a restRequest object and the API key
		private string FormatRequestObject(RestRequest restRequest)
		{
			// The api_key parameter always comes last, after whatever text RestRequest.ToString()
			// produces, giving {RESTServer}/rest?<request text>&api_key=<key>.
			return string.Format("{0}/rest?{1}&api_key={2}", WebServices.RESTServer, restRequest.ToString(), this.ApiKey);
		}
		#region Helpers
		private string ProcessWebRequest(string url)
		{
			HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(url);
			HttpWebResponse webResp = null;
			try
			{
				// A bodiless GET; KeepAlive false opens a new connection for each request instead
				// of reusing one.
				webReq.Method = "GET";
				webReq.ContentLength = 0;
				webReq.UserAgent = this.UserAgents;
				if (this.Proxy != null)
					webReq.Proxy = this.Proxy;
				webReq.Timeout = this.HttpTimeout;
				webReq.KeepAlive = false;
				webResp = (HttpWebResponse)webReq.GetResponse();

				StreamReader dataReader = new StreamReader(webResp.GetResponseStream());
				// The whole body is read as text before the response is closed in finally.
				string content = dataReader.ReadToEnd();
				return content;
			}
			catch (WebException we)
			{
				// A ConnectionClosed failure is retried by calling this method again with the same
				// URL; every other WebException status is rethrown.
				if (we.Status == WebExceptionStatus.ConnectionClosed)
				{
					return ProcessWebRequest(url);
				}
				else
					throw we;
			}
			finally
			{
				// Runs on success and failure alike; webResp is still null when GetResponse threw,
				// so there is nothing to close then.
				if (webResp != null)
					webResp.Close();
			}
		}
		#endregion

		//Converts an xml string into an object using an XmlSerializer
		internal static object ProcessXmlResponse(string xmlResponse, Type xmlInto)
		{
			// A new XmlSerializer for the requested type on each call; the XML root must match
			// what that type expects.
			XmlSerializer serializer = new XmlSerializer(xmlInto);
			StringReader itemReader = new StringReader(xmlResponse);
			object returnValue = serializer.Deserialize(itemReader);
			itemReader.Close();
			return returnValue;
		}
	}
	/// <summary>
	/// Carries the raw status string from a failed call and a readable Message looked up from it.
	/// </summary>
	public class BoxNetException : Exception
	{
		private string _message;
		private bool _possibleProAccountException;
		private string _rawMessage;
		public bool PossibleProAccountException { get { return _possibleProAccountException; } private set { _possibleProAccountException = value; } }
		public string RawMessage { get { return _rawMessage; } private set { _rawMessage = value; } }
		public override string Message { get { return _message; } }
		/// <summary>
		/// PrepareMessage runs here so Message and PossibleProAccountException are set as soon as
		/// the exception exists.
		/// </summary>
		public BoxNetException(string rawMessage)
		{
			this.RawMessage = rawMessage;
			PrepareMessage();
		}

		// Defines what happens when a bad response is received
		private void PrepareMessage()
		{
			// A null RawMessage or a status with no case below leaves _message null, so Message
			// returns null; success codes have entries too, each with its own text.
			PossibleProAccountException = false;

			if (this.RawMessage != null)
			{
				switch (this.RawMessage)
				{
					case "application_restricted":
						_message = "The request was issued from a non-whitelisted domain while in restricted mode";
						break;
					case "bad_dav_credentials":
						_message = "You tried to perform a WebDAV operation and failed and an incorrect password";
						break;
					case "bad_input":
						_message = "Something wrong with the input. e.g. the recipient list";
						break;
					case "check_argument_name":
						_message = "The query argument names are different from what the API expects";
						break;
					case "check_argument_value":
						_message = "The query argument values are different from what the API expects";
						break;
					case "destination_is_self_or_child":
						_message = "The destination is equal to the target or destination is a child folder of the target";
						break;
					case "destination_not_found":
						_message = "The destination id was not found";
						break;
					case "dirty_user":
						_message = "You tried to provision a user but the account it is linked to is dirty.";
						break;
					case "disabled_account":
						_message = "You tried to login on a disabled account";
						break;
					case "disabled_user":
						_message = "You tried to login with a disabled user (User is disabled within the account) do not display to the user";
						break;
					case "email_not_verified":
						_message = "The calling user or the user who has been asked to log in in applet mode did not verify his/her email";
						break;
					case "email_verified":
						_message = "Email is already verified";
						break;
					case "file_not_found":
						_message = "The file id was not found";
						break;
					case "folder_not_empty":
						_message = "You are trying to delete a folder which contains files or folders";
						break;
					case "friend_already_active":
						_message = "Friend is already in active state in friend list";
						break;
					case "get_auth_token_ok":
						_message = "Success: Here is the login token";
						break;
					case "listing_ok":
						_message = "Success: Here is the account information";
						break;
					case "listing_ok_update":
						_message = "Success: Here is the account information with updates";
						break;
					case "logout_ok":
						_message = "Success: logout from MyBox";
						break;
					case "m_file_exists":
						_message = "There already was a file in the destination that has this name";
						break;
					case "m_folder_exists":
						_message = "There already a folder in the destination that has this name";
						break;
					case "m_ok":
						_message = "Success: Move was processed";
						break;
					case "non_existing_user":
						_message = "The login is unknown for registered user verification Response submitted";
						break;
					case "not_logged_in":
						_message = "The user is not authenticated";
						// not_logged_in and wrong_auth_token, the two statuses for an
						// unauthenticated user or a bad token, are the only cases that set
						// PossibleProAccountException to true.
						_possibleProAccountException = true;
						break;
					case "not_verified":
						_message = "User is not found in request username or user is not in not_a_user state";
						break;
					case "register_new_user_ok":
						_message = "Success: User is successfully registered";
						break;
					case "rename_file_exists":
						_message = "You are trying to rename a file with a name that already exists";
						break;
					case "rename_folder_exists":
						_message = "You are trying to rename a folder with a name that already exists";
						break;
					case "r_ok":
						_message = "Success: Rename was processed ";
						break;
					case "send_auth_request_email":
						_message = "Success: An auth request email was sent to the user.";
						break;
					case "service_not_available":
						_message = "The service is not available";
						break;
					case "sign_up_disabled":
						_message = "The end user registration is not available";
						break;
					case "s_ok":
						_message = "A URL was return for linking this file publicly. File was shared";
						break;
					case "s_shared":
						_message = "A URL was return for linking this folder publicly. Folder was shared";
						break;
					case "s_unshared":
						_message = "File and folder are no longer shared";
						break;
					case "stale_ticket":
						_message = "The ticket has been already used. These method calls are for single use only. Please ask for a new ticket.";
						break;
					case "target_not_found":
						_message = "The target file or id was not found";
						break;
					case "unknown_user":
						_message = "The email or username was not found during login";
						break;
					case "verify_registration_email_ok":
						_message = "Verify registered user good";
						break;
					case "wrong_auth_token":
						_message = "The authentication token is wrong";
						_possibleProAccountException = true;
						break;
					case "wrong_input_format":
						_message = "The input is not in correct format";
						break;
					case "wrong_password":
						_message = "Wrong password during login";
						break;
				}
			}
		}
	}
}
