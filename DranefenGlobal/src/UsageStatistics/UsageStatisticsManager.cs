namespace Dranefen.Global.UsageStatistics
{
	#region - Using directives -

	#region .NET
	using Microsoft.Win32;
	using System;
	using System.Globalization;
	using System.Net;
	using System.Net.Security;
	using System.Runtime.CompilerServices;
	using System.Security;
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;
	using System.Text;
	using System.Windows.Forms;
	using System.Xml.Serialization;
	#endregion

	#region Project
	using Dranefen.General;
	using Dranefen.General.Web;
	#endregion

	#endregion

	#region - UsageStatisticsManager class -
	/// <summary>
	/// The dranefen statistics manager.
	/// </summary>
	public static class UsageStatisticsManager
	{
		#region - Private static readonly fields -
		/// <summary>
		/// Locking object.
		/// </summary>
		private static readonly object locker;

		/// <summary>
		/// Last sent data locker.
		/// </summary>
		private static readonly object delayLocker;

		/// <summary>
		/// The console information flag.
		/// </summary>
		private static bool consoleInformationAdded;

		/// <summary>
		/// The server URL.
		/// </summary>
		private static readonly string serverURL;

		/// <summary>
		/// The commands username for connections.
		/// </summary>
		private static readonly SecureString commandsUser;

		/// <summary>
		/// The command password for connections.
		/// </summary>
		private static readonly SecureString commandsPassword;

		/// <summary>
		/// The commands codifier password secure string.
		/// </summary>
		private static readonly SecureString commandsCodificationPassword;
		#endregion

		#region - Private fields -
		/// <summary>
		/// The unique process ID.
		/// </summary>
		private static readonly string uniqueProcessID;

		/// <summary>
		/// The product ID.
		/// </summary>
		private static int productID;

		/// <summary>
		/// The sending flag.
		/// </summary>
		private static bool sending;
		#endregion

		#region - Constructors -
		/// <summary>
		/// The constructor.
		/// </summary>
		static UsageStatisticsManager()
		{
			locker = new object();
			delayLocker = new object();

			consoleInformationAdded = false;
			serverURL = $"{MainApplication.ServicesBaseUrl}Statistics.aspx";

			commandsUser = Cryptography.StringToSecureString("<statistics-commands-user>");
			commandsPassword = Cryptography.StringToSecureString("<statistics-commands-password>");
			commandsCodificationPassword = Cryptography.StringToSecureString("<statistics-commands-codification-password>");

			productID = (int)ProductType.Communicator;

			// This callback is process-wide, so it applies to every HTTPS request in the process,
			// not only statistics.
			ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);
			// A new GUID on each start ties the console record and the events of one run together.
			uniqueProcessID = Guid.NewGuid().ToString();
		}
		#endregion

		#region - Public properties -

		#region - Unique Process ID -
		/// <summary>
		/// Gets the unique process ID.
		/// </summary>
		public static string UniqueProcessID
		{
			get { return uniqueProcessID; }
		}
		#endregion

		#region - Product ID -
		/// <summary>
		/// Gets/sets the product ID.
		/// </summary>
		public static int ProductID
		{
			get { return productID; }
			set { productID = value; }
		}
		#endregion

		#endregion

		#region - Public methods -

		#region - Add usage information -
		/// <summary>
		/// Adds some usage information.
		/// </summary>
		/// <param name="sourceID">The generator information (0 => Client, 1 => Server).</param>
		/// <param name="categoryID">The category ID to set.</param>
		/// <param name="typeID">The type ID to set.</param>
		public static void AddUsageInformation(int sourceID, int categoryID, int typeID)
		{
			AddUsageInformation(sourceID, categoryID, typeID, null);
		}

		/// <summary>
		/// Adds some usage information.
		/// </summary>
		/// <param name="sourceID">The generator information (0 => Client, 1 => Server).</param>
		/// <param name="categoryID">The category ID to set.</param>
		/// <param name="typeID">The type ID to set.</param>
		/// <param name="parameters">The different parameters.</param>
		public static void AddUsageInformation(int sourceID, int categoryID, int typeID, params UsageParameter[] parameters)
		{
			// Update only if globaly auto sent.
			if (!MainApplication.Configuration.SendAnonymousUsageData)
			{
				return;
			}

			// Add console information when load.
			TryAddConsoleInformation();

			// Add different info.
			StringBuilder sbInfo = new StringBuilder();

			DateTime now = DateTime.Now;
			// Local time with zero-padded fields and a 24-hour clock, always 19 characters inside
			// the brackets.
			string eventDate = String.Format("[{0:0000}/{1:00}/{2:00} {3:00}:{4:00}:{5:00}]", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);

			sbInfo.AppendLine("  <Event>");
			sbInfo.AppendFormat("    <RandomValue>{0}</RandomValue>", GetRandomString()).AppendLine();
			sbInfo.AppendFormat("    <ApplicationID>{0}</ApplicationID>", MainApplication.Configuration.UniqueID).AppendLine();
			sbInfo.AppendFormat("    <SourceID>{0}</SourceID>", sourceID).AppendLine();
			sbInfo.AppendFormat("    <CategoryID>{0}</CategoryID>", categoryID).AppendLine();
			sbInfo.AppendFormat("    <TypeID>{0}</TypeID>", typeID).AppendLine();
			sbInfo.AppendFormat("    <Info>{0}</Info>", eventDate).AppendLine();
			sbInfo.AppendFormat("    <ProcessID>{0}</ProcessID>", uniqueProcessID).AppendLine();
			sbInfo.AppendLine("    <Parameters>");
			// The three-argument overload passes null; an empty Parameters element is still
			// written.
			if (parameters != null)
			{
				foreach (UsageParameter parameter in parameters)
				{
					sbInfo.AppendFormat("      <Parameter name=\"{0}\">{1}</Parameter>", parameter.Name, parameter.Value).AppendLine();
				}
			}
			sbInfo.AppendLine("    </Parameters>");
			sbInfo.AppendLine("  </Event>");

			// Set information.
			MainApplication.Configuration.UsageInformationEvents += sbInfo.ToString();
			// May send at once, including the event just added.
			CheckSendByDate();
		}
		#endregion

		#region - Add usage information -
		/// <summary>
		/// Adds some usage information.
		/// </summary>
		private static void TryAddConsoleInformation()
		{
			// If it was already generated => Exit.
			if (consoleInformationAdded)
			{
				return;
			}

			#region Information
			System.Text.StringBuilder sbInfo = new System.Text.StringBuilder();
			// Written once per run until ClearUsageInformation resets the flag; it goes to the
			// process buffer, which is sent ahead of the events.
			sbInfo.AppendFormat("  <Console [type=\"start\"] />").AppendLine();
			sbInfo.AppendFormat("    <RandomValue>{0}</RandomValue>", GetRandomString()).AppendLine();
			sbInfo.AppendFormat("    <ProcessID>{0}</ProcessID>", uniqueProcessID).AppendLine();
			sbInfo.AppendFormat("    <ProductID>{0}</ProductID>", productID).AppendLine();
			sbInfo.AppendFormat("    <ProductVersion>{0}</ProductVersion>", Application.ProductVersion).AppendLine();
			sbInfo.AppendFormat("    <OSVersion>{0}</OSVersion>", Environment.OSVersion.Version.ToString()).AppendLine();
			sbInfo.AppendFormat("    <Culture>{0}</Culture>", Application.CurrentCulture.ThreeLetterISOLanguageName).AppendLine();
			sbInfo.AppendLine();
			#endregion

			#region Set information
			lock (locker)
			{
				MainApplication.Configuration.UsageInformationProcesses += sbInfo.ToString();
				consoleInformationAdded = true;
			}
			#endregion
		}
		#endregion

		#region - Get random string -
		/// <summary>
		/// Gets a random string.
		/// </summary>
		/// <returns></returns>
		private static string GetRandomString()
		{
			// Bounds are 1 and Int16.MaxValue, which is 32767.
			return ValueGenerator.GenerateRandomInt(1, Int16.MaxValue).ToString(CultureInfo.InvariantCulture);
		}
		#endregion

		#region - Check send by date -
		/// <summary>
		/// Checks if stated usage information should be sent by date.
		/// </summary>
		private static void CheckSendByDate()
		{
			lock (delayLocker)
			{
				DateTime now = DateTime.Now;
				DateTime sendAfter = DateTime.MinValue;
				// A missing or unreadable date leaves MinValue, so the first check sends
				// immediately.
				DateTime.TryParse(MainApplication.Configuration.DateToReportUsage, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out sendAfter);

				// Compare if enough days have passed (TIP: negative number if early).
				if (now.CompareTo(sendAfter) > 0)
				{
					// Send information.
					SendUsageInformation();
					
					// Update validation.
					DateTime newSend = now.AddDays(1);
					// Stored in invariant culture so the TryParse above reads it back; with no
					// failure, a send happens at most once a day.
					MainApplication.Configuration.DateToReportUsage = newSend.ToString(CultureInfo.InvariantCulture);
				}
			}
		}
		#endregion

		#region - Send usage information -
		/// <summary>
		/// Sends the usage information.
		/// </summary>
		public static void SendUsageInformation()
		{
			UsageStatisticsManager.SendUsageInformation(false);
		}

		/// <summary>
		/// Sends the usage information.
		/// </summary>
		public static void SendUsageInformation(bool wait)
		{
			// Update only if globaly auto sent.
			if (!MainApplication.Configuration.SendAnonymousUsageData)
			{
				return;
			}

			// Is not empty collection.
			if (String.IsNullOrEmpty(MainApplication.Configuration.UsageInformationEvents))
			{
				return;
			}

			// If it is already sending.
			if (sending)
			{
				return;
			}
			// Cleared only by the Error and GotResponse handlers below.
			sending = true;

			// Read info.
			String xmlUsageInformationEvents = "<Events>";

			// Both buffers are taken and emptied under the lock; a failed send does not put them
			// back.
			lock (locker)
			{
				xmlUsageInformationEvents += $"{MainApplication.Configuration.UsageInformationProcesses}{MainApplication.Configuration.UsageInformationEvents}";
				MainApplication.Configuration.UsageInformationProcesses = String.Empty;
				MainApplication.Configuration.UsageInformationEvents = String.Empty;
			}

			// Generate web client.
			WebDataPoster wdpClient = new WebDataPoster(serverURL, 60000);
			wdpClient.AddParameter(@"ProductID", productID.ToString(CultureInfo.InvariantCulture));
			wdpClient.AddParameter(@"ProductVersion", Application.ProductVersion);
			wdpClient.AddParameter(@"Data", new PosterParameter(Cryptography.EncryptRJ256(xmlUsageInformationEvents), @"Encrypted"));
			wdpClient.AddParameter(@"Action", @"InsertUsageInformationEvent");

			// The server can recompute the hash from this 32-character value and the shared
			// password.
			string randomValue = ValueGenerator.GenerateRandomString(32);
			wdpClient.AddParameter(@"RanVal", randomValue);
			wdpClient.AddParameter(@"Hash", GetSecureHash(randomValue, Cryptography.SecureStringToString(commandsCodificationPassword)));
			wdpClient.Error += delegate(object sender, WebDataPoster.ExceptionEventArgs e)
			{
				int eventsLength;
				int processesLength;
				lock (locker)
				{
					eventsLength = MainApplication.Configuration.UsageInformationEvents.Length;
					processesLength = MainApplication.Configuration.UsageInformationProcesses.Length;
				}

				// Logged while sending is still true, so a send triggered by this add returns
				// early instead of nesting.
				UsageStatisticsManager.AddUsageInformation(0, 0, (int)Usage.ErrorSendingInformation, new UsageParameter(@"ErrorInformation", e.Exception.Message), new UsageParameter(@"DataSize", (eventsLength + processesLength).ToString(CultureInfo.InvariantCulture)));
				sending = false;
			};
			wdpClient.GotResponse += delegate(object sender, WebDataPoster.ResponseEventArgs e)
			{
				// Cleared first so the events added below can be sent later.
				sending = false;
				string serverResponse = e.Response;

				XmlSerializer requestXML = null;
				StatisticsResult statisticsResult = null;
				// An empty or unparsable response is treated as having no result.
				if (!String.IsNullOrEmpty(serverResponse))
				{
					try
					{
						requestXML = new XmlSerializer(typeof(StatisticsResult));
						System.IO.TextReader tr = new System.IO.StringReader(serverResponse);
						statisticsResult = requestXML.Deserialize(tr) as StatisticsResult;
						requestXML = null;
						tr.Close();
					}
					catch
					{
						statisticsResult = null;
					}
				}

				if ((statisticsResult != null) && (statisticsResult.Responses != null))
				{
					foreach (StaisticsResponseBase response in statisticsResult.Responses)
					{
						if ((response.Status == StaisticsResponseStatus.Failed) && (response.Error != null))
						{
							var responseError = (StatisticsResponseErrors)(response.Error.Code);
							switch (responseError)
							{
								case StatisticsResponseErrors.SystemInactive:
									// Logged before collection is switched off; after that, every
									// add returns at once.
									UsageStatisticsManager.AddUsageInformation(0, 0, (int)Usage.InactiveValuesServerRecieved,
										new UsageParameter(@"ServerMessage", response.Error.Message));
									MainApplication.Configuration.SendAnonymousUsageData = false;
									break;

								case StatisticsResponseErrors.SuspendedForOneWeek:
									// Pushes the next date-triggered send 7 days out.
									MainApplication.Configuration.DateToReportUsage = DateTime.Now.AddDays(7).ToString(CultureInfo.InvariantCulture);
									UsageStatisticsManager.AddUsageInformation(0, 0, (int)Usage.OneWeekSuspendedValuesServerRecieved,
										new UsageParameter(@"ServerMessage", response.Error.Message));
									break;

								case StatisticsResponseErrors.SuspendedForOneMonth:
									MainApplication.Configuration.DateToReportUsage = DateTime.Now.AddMonths(1).ToString(CultureInfo.InvariantCulture);
									UsageStatisticsManager.AddUsageInformation(0, 0, (int)Usage.OneMonthSuspendedValuesServerRecieved,
										new UsageParameter(@"ServerMessage", response.Error.Message));
									break;
							}
						}
					}
				}
			};

			// Wait downloading.
			if (wait)
			{
				// With wait, the request is made on the calling thread.
				wdpClient.Send();
				return;
			}

			// Send request in a new thread.
			wdpClient.BeginSend();
		}
		#endregion

		#region - Clear usage information -
		/// <summary>
		/// Clears the usage information.
		/// </summary>
		public static void ClearUsageInformation()
		{
			lock (locker)
			{
				MainApplication.Configuration.UsageInformationEvents = String.Empty;
				MainApplication.Configuration.UsageInformationProcesses = String.Empty;
				// The console record is written again on the next add.
				consoleInformationAdded = false;
			}
		}
		#endregion

		#endregion

		#region - Private methods -

		#region - Get secure hash -
		/// <summary>
		/// Gets secure hash from this parameters.
		/// </summary>
		/// <param name="random"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		private static string GetSecureHash(string random, string password)
		{
			// Password first, then the random value; the order must match what the server hashes.
			string fullKey = $"{password}{random}";
			return GetMD5Hash(fullKey);
		}
		#endregion

		#region - Get MD5 hash -
		/// <summary>
		/// Gets a MD5 hash.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		private static string GetMD5Hash(string item)
		{
			// Generate CSP.
			MD5CryptoServiceProvider csp = new MD5CryptoServiceProvider();
			// ASCII encoding turns characters outside that range into '?' before hashing.
			byte[] bytes = Encoding.ASCII.GetBytes(item);
			bytes = csp.ComputeHash(bytes);

			// Compare hashs.
			string hashCode = string.Empty;
			for (int i = 0; i < bytes.Length; i++)
			{
				// Two lowercase hex digits per byte, so the 16-byte MD5 gives 32 characters.
				hashCode += bytes[i].ToString("x2");
			}

			// Return result.
			return hashCode;
		}
		#endregion

		#region - Server certificate validation -
		/// <summary>
		/// The server certificate validation.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="cert"></param>
		/// <param name="chain"></param>
		/// <param name="sslPolicyErrors"></param>
		/// <returns></returns>
		private static bool ValidateServerCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			// Any chain, name or availability error rejects the certificate.
			return sslPolicyErrors == SslPolicyErrors.None;
		}
		#endregion

		#endregion
	}
	#endregion
}
