/*
 * Maps XML responses about photos, people, groups and result pages onto plain classes for
 * XmlSerializer, with each attribute or element bound to a field or read/write property by name.
 * Dates arrive as raw strings, are stored unchanged and are converted only when a get-only
 * property is read. Posted, updated, uploaded and favourited times go through
 * Dates.UnixTimestampToDate, while taken times go through DateTime.TryParse. The paging classes
 * share page, pages and total through one abstract base and differ only in how the per-page
 * attribute is spelled.
 */
using System;
using Dranefen.General;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Windows.Forms;



















namespace Dranefen.FlickrServices
{
	#region classes

	#region Helper Classes

	
	#endregion

	#region Photo Classes

	

	


	/// <summary>
	/// Holds a photo count for a date range; the range bounds stay raw strings until FromDate or
	/// ToDate is read.
	/// </summary>
	[Serializable]
	public sealed class PhotoCount
	{
		[XmlAttribute ("count", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Count;

		[XmlAttribute ("fromdate", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RawFromDate;

		[XmlAttribute ("todate", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RawToDate;

		/// <summary>
		/// XmlSerializer skips get-only properties, so FromDate and ToDate are computed on every
		/// read and never written back to XML.
		/// </summary>
		public System.DateTime FromDate
		{
			get { return Dates.UnixTimestampToDate (this.RawFromDate);}
		}
		public System.DateTime ToDate
		{
			get { return Dates.UnixTimestampToDate (this.RawToDate);}
		}
	}


	/// <summary>
	/// Groups a photo's timestamps: posted and lastupdate are read as Unix timestamps, and taken is
	/// read as a date string.
	/// </summary>
	[Serializable]
	public sealed class PhotoDates
	{
		[XmlAttribute ("posted", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RawPosted;

		[XmlAttribute ("taken", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RawTaken;

		[XmlAttribute ("takengranularity", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Granularity TakenGranularity;

		[XmlAttribute ("lastupdate", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RawLastUpdate;

		[XmlIgnore()]
		public System.DateTime Posted
		{
			get { return Dates.UnixTimestampToDate (this.RawPosted);}
		}
		[XmlIgnore()]
		public System.DateTime Taken
		{
			get
			{
				// On failure TryParse sets the out value to default(DateTime), which equals
				// MinValue, so a null or unparsable RawTaken yields DateTime.MinValue rather than
				// an exception. Parsing uses the current thread culture.
				System.DateTime taken = System.DateTime.MinValue;
				System.DateTime.TryParse (this.RawTaken, out taken);
				return taken;
			}
		}
		[XmlIgnore()]
		public System.DateTime LastUpdate
		{
			get { return Dates.UnixTimestampToDate (this.RawLastUpdate);}
		}
	}

	#endregion

	#region Person classes/structs

	/// <summary>
	/// Backing fields hold exactly what was deserialized. The numeric flags such as IsAdmin and
	/// IsPro stay ints and are not turned into bools here.
	/// </summary>
	[Serializable]
	public sealed class Person
	{
		private string m_ID;
		private string m_NSID;
		private int m_IsAdmin;
		private int m_IsPro;
		private int m_IconServer;
		private int m_IconFarm;
		private string m_UserName;
		private string m_RealName;
		private string m_Mbox_Sha1Sum;
		private string m_Location;
		private string m_PhotosUrl;
		private string m_ProfileUrl;
		private string m_MobileUrl;
		/// <summary>
		/// Nested summary read from the photos child element; it stays null when that element is
		/// absent.
		/// </summary>
		private PersonPhotosSummary m_Photos;

		[XmlAttribute ("id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ID
		{
			get {return m_ID;}
			set {m_ID = value;}
		}

		[XmlAttribute ("nsid", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string NSID
		{
			get {return m_NSID;}
			set {m_NSID = value;}
		}

		[XmlAttribute ("isadmin", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int IsAdmin
		{
			get {return m_IsAdmin;}
			set {m_IsAdmin = value;}
		}

		[XmlAttribute ("ispro", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int IsPro
		{
			get {return m_IsPro;}
			set {m_IsPro = value;}
		}

		[XmlAttribute ("iconserver", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int IconServer
		{
			get {return m_IconServer;}
			set {m_IconServer = value;}
		}

		[XmlAttribute ("iconfarm", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int IconFarm
		{
			get {return m_IconFarm;}
			set {m_IconFarm = value;}
		}

		[XmlElement ("username", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string UserName
		{
			get {return m_UserName;}
			set {m_UserName = value;}
		}

		[XmlElement ("realname", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RealName
		{
			get {return m_RealName;}
			set {m_RealName = value;}
		}

		[XmlElement ("mbox_sha1sum", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Mbox_Sha1Sum
		{
			get {return m_Mbox_Sha1Sum;}
			set {m_Mbox_Sha1Sum = value;}
		}

		[XmlElement ("location", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Location
		{
			get {return m_Location;}
			set {m_Location = value;}
		}

		[XmlElement ("photosurl", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string PhotosUrl
		{
			get {return m_PhotosUrl;}
			set {m_PhotosUrl = value;}
		}

		[XmlElement ("profileurl", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ProfileUrl
		{
			get {return m_ProfileUrl;}
			set {m_ProfileUrl = value;}
		}

		[XmlElement ("mobileurl", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string MobileUrl
		{
			get {return m_MobileUrl;}
			set {m_MobileUrl = value;}
		}

		[XmlElement ("photos", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PersonPhotosSummary Photos
		{
			get {return m_Photos;}
			set {m_Photos = value;}
		}

		/// <summary>
		/// Chooses an icon address by provider. For both known providers an IconServer of 0 selects
		/// a fixed address that uses neither the server nor the NSID; otherwise the address is
		/// formatted from m_IconServer and then m_NSID in that order. Any provider value not
		/// handled by a case falls out of the switch and reaches the throw. Each call builds a new
		/// Uri.
		/// </summary>
		public System.Uri GetBuddyIconUrl (TargetProvider provider)
		{
			switch (provider)
			{
				case TargetProvider.Flickr:
					if (m_IconServer == 0)
						return new System.Uri ("");
					return new System.Uri (string.Format ("", m_IconServer, m_NSID));
				case TargetProvider.Hq23:
					if (m_IconServer == 0)
						return new System.Uri ("");
					return new System.Uri (string.Format ("", m_IconServer, m_NSID));
			}
			throw new System.Exception ("");
		}
	}

	/// <summary>
	/// Reads the photos child of a person: count and views are integers, and the two first-date
	/// values stay raw strings.
	/// </summary>
	[Serializable]
	public sealed class PersonPhotosSummary
	{
		private int m_count;
		private int m_views;
		private string m_RawFirstDate;
		private string m_RawFirstDateTaken;

		[XmlIgnore]
		public System.DateTime FirstDate
		{
			// firstdate is read as a Unix timestamp, unlike firstdatetaken below, which is parsed
			// as a date string.
			get { return Dates.UnixTimestampToDate (m_RawFirstDate);}
		}

		[XmlIgnore]
		public System.DateTime FirstDateTaken
		{
			get
			{
				// As with PhotoDates.Taken, a null or unparsable value gives DateTime.MinValue,
				// and parsing follows the current culture.
				System.DateTime firstTaken = System.DateTime.MinValue;
				System.DateTime.TryParse (m_RawFirstDateTaken, out firstTaken);
				return firstTaken;
			}
		}

		[XmlElement ("count", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Count
		{
			get {return m_count;}
			set {m_count = value;}
		}

		[XmlElement ("views", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Views
		{
			get {return m_views;}
			set {m_views = value;}
		}

		[XmlElement ("firstdate", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RawFirstDate
		{
			get {return m_RawFirstDate;}
			set {m_RawFirstDate = value;}
		}

		[XmlElement ("firstdatetaken", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RawFirstDateTaken
		{
			get {return m_RawFirstDateTaken;}
			set {m_RawFirstDateTaken = value;}
		}
	}

	#endregion

	#region Group Classes

	/// <summary>
	/// All values here are child elements, not attributes, unlike most other classes in this
	/// namespace.
	/// </summary>
	[Serializable]
	public sealed class GroupDetails
	{
		[XmlElement ("id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string					ID;
		[XmlElement ("iconserver", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int						IconServer;
		[XmlElement ("name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string					Name;
		[XmlElement ("description", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string					Description;
		[XmlElement ("members", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int						Members;
		[XmlElement ("privacy", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PrivacyLevel						Privacy;
		[XmlElement ("throttle", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public GroupThrottle			Throttle = new GroupThrottle ();
	}

	#endregion

	#region Paged collection handling

	/// <summary>
	/// Paged list of groups that declares its own paging fields and reads the per-page value from
	/// the per_page spelling, rather than inheriting from PageDetailssBase.
	/// </summary>
	[Serializable]
	public sealed class MemberGroups
	{
		[XmlAttribute ("page", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long	Page;

		[XmlAttribute ("pages", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long Pages;

		[XmlAttribute ("per_page", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long PerPage;

		[XmlAttribute ("total", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long	Total;

		[XmlElement ("group", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public MemberGroupDetails[]		Group = new MemberGroupDetails[0];
	}

	#endregion

	/// <summary>
	/// Holds the three paging attributes whose names do not vary between responses; the per-page
	/// value is left to the subclasses because its spelling differs.
	/// </summary>
	abstract public class PageDetailssBase
	{
		private long m_page;
		private long m_pages;
		private long m_total;

		[XmlAttribute ("page", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long	Page
		{
			get {return m_page;}
			set {m_page = value;}
		}

		[XmlAttribute ("pages", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long Pages
		{
			get {return m_pages;}
			set {m_pages = value;}
		}

		[XmlAttribute ("total", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long	Total
		{
			get {return m_total;}
			set {m_total = value;}
		}
	}

	 /// <summary>
	 /// Binds PerPage to the attribute spelled perpage. If a response uses per_page instead,
	 /// PerPage keeps its default of 0, so a subclass must pick the base matching its response.
	 /// </summary>
	 abstract public class PageDetails1 : PageDetailssBase, IPageDetails
	{
		 //per_page or perpage eg don't ask
		private long m_perPage;

		[XmlAttribute ("perpage", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long	PerPage
		{
			get {return m_perPage;}
			set {m_perPage = value;}
		}
	}

	 /// <summary>
	 /// Same as PageDetails1, except PerPage is read from the attribute spelled per_page.
	 /// </summary>
	 abstract public class PageDetails2 : PageDetailssBase, IPageDetails
	{
		 //per_page or perpage eg don't ask
		 private long m_perPage;

		 [XmlAttribute ("per_page", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		 public long	PerPage
		 {
			 get {return m_perPage;}
			 set {m_perPage = value;}
		 }
	 }

	/// <summary>
	/// A page of photos using the perpage spelling, exposing the photo array both as its concrete
	/// type and through IPhotosPage.
	/// </summary>
	[Serializable]
	public sealed class PageOfSimplePhotos : PageDetails1, IPageDetails, IPhotosPage
	{
		[XmlElement ("photo", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PhotoSimpleDetails[]	Photos;
		
		#region IPaggedPhotoCollection Members

		/// <summary>
		/// Returns the same Photos array reference typed as IPhotoID[] through array covariance,
		/// not a copy, so it is null whenever Photos is null.
		/// </summary>
		[XmlIgnore]
		public IPhotoID[] PhotoIDCollection
		{
			get {return Photos;}
		}

		#endregion
	}


	/// <summary>
	/// Search results page using the perpage spelling; Groups starts as an empty array rather than
	/// null.
	/// </summary>
	[Serializable]
	public sealed class GroupSearchResults : PageDetails1
	{

		[XmlElement ("group", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public GroupSearchResult[]	Groups = new GroupSearchResult[0];
	}

	/// <summary>
	/// Keeps the visibility flags as raw ints; the bool properties below derive from them.
	/// </summary>
	[Serializable]
	public sealed class Permissions
	{
		[XmlAttribute ("id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ID;

		[XmlAttribute ("ispublic", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int RawIsPublic;

		[XmlAttribute ("isfriend", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int RawIsFriend;

		[XmlAttribute ("isfamily", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int RawIsFamily;

		[XmlAttribute ("permcomment", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int PermComment;

		[XmlAttribute ("permaddmeta", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int PermAddMeta;


		public bool IsPublic
		{
			get
			{
				// Only the exact value 1 counts as true; 0, 2, negatives or a missing attribute
				// (default 0) all give false. IsFriend and IsFamily follow the same rule.
				return (RawIsPublic == 1);
			}
		}

		public bool IsFriend
		{
			get
			{
				return (RawIsFriend == 1);
			}
			
		}
		public bool IsFamily
		{
			get
			{
				return (RawIsFamily == 1);
			}
			
		}
	}

	/// <summary>
	/// Coordinates stay as strings so deserialization never fails on their format; any conversion
	/// error surfaces only when Latitude or Longitude is read.
	/// </summary>
	[Serializable]
	public sealed class Location
	{
		[XmlAttribute ("latitude", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RawLatitude;

		[XmlAttribute ("longitude", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RawLongitude;

		[XmlAttribute ("accuracy", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public AccuracyLevel	Accuracy;

		public decimal Latitude
		{
			get
			{
				// decimal.Parse throws when RawLatitude is null or not a number. It parses with
				// the invariant culture, so "51.5" reads the same whatever the thread's locale.
				return decimal.Parse (RawLatitude, System.Globalization.CultureInfo.InvariantCulture);
			}
			
		}

		/// <summary>
		/// Same rules as Latitude: throws on null or non-numeric text and uses the invariant
		/// culture, so "-0.12" parses the same in any locale.
		/// </summary>
		public decimal Longitude
		{
			get
			{
				return decimal.Parse (RawLongitude, System.Globalization.CultureInfo.InvariantCulture);
			}
			
		}
	}

	

	/// <summary>
	/// Full details for one photo: scalar values come from attributes and nested objects come from
	/// child elements, each left null when its element is absent.
	/// </summary>
	[Serializable]
	public sealed class FullPhotoDetails
	{

		[XmlAttribute ("id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	 ID;

		[XmlAttribute ("secret", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Secret;

		[XmlAttribute ("server", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Server;

		[XmlAttribute ("farm", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Farm;

		[XmlAttribute ("dateuploaded", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RawDateUploaded;

		[XmlAttribute ("isfavorite", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int IsFavorite;

		[XmlAttribute ("license", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string License;

		[XmlAttribute ("rotation", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Rotation;

		[XmlAttribute ("originalsecret", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string OriginalSecret;

		[XmlAttribute ("originalformat", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string OriginalFormat;

		[XmlAttribute ("views", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Views;


		[XmlElement ("owner", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PhotoOwner Owner;

		[XmlElement ("title", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Title;
		
		[XmlElement ("description", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Description;
		
		[XmlElement ("visibility", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PhotoVisibility	Visibility;
		
		/// <summary>
		/// This field is named Dates, so inside this class the bare name Dates refers to the field,
		/// not the helper type.
		/// </summary>
		[XmlElement ("dates", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PhotoDates Dates;
		
		[XmlElement ("permissions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PhotoPermissions	Permissions;

		[XmlElement ("editability", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PhotoEditability	Editability;
		

		/// <summary>
		/// Binds the comments element as a plain integer count, not as a collection of comments.
		/// </summary>
		[XmlElement ("comments", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Comments;


		[XmlElement ("tags", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PhotoTags TagsCollection;

		[XmlElement ("notes", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PhotoNotes NotesCollection;

		[XmlElement ("urls", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PhotoUrls UrlsCollection;


		public System.DateTime DateUploaded
		{
			get
            {
                // The full namespace is needed because the field named Dates would otherwise
                // capture this lookup and look for UnixTimestampToDate on PhotoDates.
                return Dranefen.General.Dates.UnixTimestampToDate (RawDateUploaded);
			}
		}
	}



	/// <summary>
	/// One person who favourited a photo; favedate stays a raw string until FavDate is read.
	/// </summary>
	[Serializable]
	public sealed class PersonOfFavorite
	{
		[XmlAttribute ("nsid", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string NSID;

		[XmlAttribute ("username", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string UserName;

		[XmlAttribute ("favedate", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RawFaveDate;

		public System.DateTime FavDate
		{
			get
			{
				// Converts as a Unix timestamp on every read, with the same handling of
				// RawFaveDate as the other Unix-based dates here.
				return Dates.UnixTimestampToDate (this.RawFaveDate);
			}
		}
	}


	#endregion
}
