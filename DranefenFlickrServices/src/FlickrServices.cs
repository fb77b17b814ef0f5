using System;
using System.Web;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Drawing;
using System.ComponentModel;

using Dranefen.FlickrServices;

namespace Dranefen.FlickrServices
{
	#region Enums
	/// <summary>
	/// Flickr privacy level.
	/// </summary>
	[Serializable()]
	public enum PrivacyLevel
	{
        /// <summary>
        /// Private.
        /// </summary>
		[XmlEnum("1")]
		Private,
        /// <summary>
        /// Only invited people.
        /// </summary>
		[XmlEnum("2")]
		InviteOnly,
        /// <summary>
        /// Open to the public.
        /// </summary>
		[XmlEnum("3")]
		OpenPublic
	}

#if false // Second copy of PermissionGroups: Response.cs holds the fuller copy, matching the reply's 0-3 and 99.
    /// <summary>
    /// This corresponse to the CopyrightAllowCommentPermId enum in the managed
    /// wrapper.
    /// </summary>
	[Serializable()]
	public enum PermissionGroups
	{
		/// <summary>
		/// Nobody is allowed.
		/// </summary>
		[XmlEnum("-1")]
		Nobody,
		/// <summary>
		/// Anybody is allowed.
		/// </summary>
		[XmlEnum("0")]
		Anybody,
		/// <summary>
		/// Only Contacts are allowed.
		/// </summary>
		[XmlEnum("1")]
		Contacts,
		/// <summary>
		/// Only Friends are allowed.
		/// </summary>
		[XmlEnum("2")]
		Friends,
		/// <summary>
		/// Only Family members are allowed.
		/// </summary>
		[XmlEnum("3")]
		Family,
		/// <summary>
		/// Only Friends and/or family are allowed.
		/// </summary>
		[XmlEnum("4")]
		FriendsFamily
	}
#endif

    /// <summary>
    /// The reply carries "lots" once the count passes three, so Lots is a marker and not a count.
    /// Code that reads the numeric value as a quantity must treat 4 as "more than three".
    /// </summary>
    [Serializable()]
    public enum RemainingSets
    {
        [XmlEnum("0")]
        None = 0,
        [XmlEnum("1")]
        One = 1,
        [XmlEnum("2")]
        Two = 2,
        [XmlEnum("3")]
        Three = 3,
        /// <summary>
        /// This is the only member whose XML text is not its number; changing the string breaks
        /// reading of the "lots" reply.
        /// </summary>
        [XmlEnum("lots")]
        Lots = 4
    }

	/// <summary>
	/// Flickr privacy filters.
	/// </summary>
	/// <remarks>
	/// See <code>FlickrNet.PrivacyFilter</code>
	/// </remarks>
	[Serializable()]
	public enum PrivacyFilters
	{
		///<value>
		///0
		///</value>
		[XmlIgnore]
		NotDefined = 0,

		/// <summary>
		/// Public Photos.  Sets <i>privacy_filter</i> to 1.
		/// </summary>
		[XmlEnum("1")]
		PublicPhotos = 1,

		/// <summary>
		/// Private photos visible to friends.  Sets <i>privacy_filter</i> to 2.
		/// </summary>
		[XmlEnum("2")]
		PrivateVisibleToFriends = 2,

		/// <summary>
		/// Private photos visible to family.   Sets <i>privacy_filter</i> to 3.
		/// </summary>
		[XmlEnum("3")]
		PrivateVsibileToFamily = 3,

		/// <summary>
		/// Private photos visible to friends & family.  Sets <i>privacy_filter</i> to 4.
		/// </summary>
		[XmlEnum("4")]
		PrivateVisibleToFirendsAndFamily = 4,

		/// <summary>
		/// Completely private photos.  Sets <i>privacy_filter</i> to 5.
		/// </summary>
		[XmlEnum("5")]
		CompletelyPrivate = 5

	}

	/// <summary>
	/// Flickr sorting order.
	/// </summary>
	/// <remarks>
	/// See <code>FlickrNet.SortOrder</code>
	/// </remarks>
	[Serializable()]
	public enum SortingOrder
	{
		///<value>
		///0
		///</value>
		[XmlIgnore]
		NotDefined			= 0,

		/// <summary>
		/// Add <i>sort=date-posted-asc</i> to <code>URLBase</code>.
		/// </summary>
		[XmlEnum("date-posted-asc")]
		DatePostedAsc		= 1,

		/// <summary>
		/// Add <i>sort=date-posted-desc</i> to <code>URLBase</code>.
		/// </summary>
		[XmlEnum("date-posted-desc")]
		DatePostedDesc		= 2,
		
		/// <summary>
		/// Add <i>sort=date-taken-asc</i> to <code>URLBase</code>.
		/// </summary>
		[XmlEnum("date-taken-asc")]
		DateTakenAsc		= 3,

		/// <summary>
		/// Add <i>sort=date-taken-desc</i> to <code>URLBase</code>.
		/// </summary>
		[XmlEnum("date-taken-desc")]
		DateTakenDesc		= 4

	}

	/// <summary>
	/// Flickr safety levels.
	/// </summary>
	[Serializable()]
	public enum SafetyLevels
	{
		///<value>
		///0
		///</value>
		[XmlIgnore]
		NotDefined			= 0,

		/// <summary>
		/// Add <i>safe_search=1</i> to <code>URLBase</code>.
		/// </summary>
		[XmlEnum("1")]
		Safe				= 1,

		/// <summary>
		/// Add <i>safe_search=2</i> to <code>URLBase</code>.
		/// </summary>
		[XmlEnum("2")]
		Moderate			= 2,

		/// <summary>
		/// Add <i>safe_search=3</i> to <code>URLBase</code>.
		/// </summary>
		[XmlEnum("3")]
		Restricted			= 3
	}

	/// <summary>
	/// Used by <code>APIUpdateSetNoThumb</code> to specify the rotation
	/// of a thumbnail in degrees - used mainly for slide shows.
	/// </summary>
	/// <remarks>
	/// This value will be inserted into an API call as the <i>rotation</i>
	/// parameter
	/// </remarks>
	[Serializable()]
	public enum RotatationDegrees
	{
		///<value>
		///0
		///</value>
		[XmlEnum("0")]
		NotSpecified = 0,

		/// <summary>
		/// Rotate 90 degrees
		/// </summary>
		[XmlEnum("90")]
		Rotate90 = 90,

		/// <summary>
		/// Rotate 180 degrees
		/// </summary>
		[XmlEnum("180")]
		Rotate180 = 180,

		/// <summary>
		/// Rotate 270 degrees.
		/// </summary>
		[XmlEnum("270")]
		Rotate270 = 270
	}

	/// <summary>
	/// Specifies whether multiple <i>raw</i> and <i>machine_tag</i> parameters
	/// are used to search by an "AND" or an "OR" combination.  Sets <i>tag_mode</i>
	///  to "any" or "all".
	/// </summary>
	/// <remarks>
	/// See <code>FlickrNet.TagMode</code>.
	/// </remarks>
	[Serializable()]
	public enum TagModes
	{
		/// <summary>
		/// Use combination <i>all</i>
		/// </summary>
		[XmlEnum("all")]
		All,

		/// <summary>
		/// Use combination <i>any</i>
		/// </summary>
		[XmlEnum("any")]
		Any,

		/// <summary>
		/// Don't define combination - specifies it is not defined for outgoing
		/// serializing.
		/// </summary>
		[XmlIgnore]
		NotSpecified
	}

	/// <summary>
	/// Specifies a time period to Flickr during requests for certain tag
	/// statistics such as <code>FlickrNet.GetHotTags</code>
	/// </summary>
	/// <remarks>
	/// See <code>FlickrNet.TagPeriod</code>
	/// </remarks>
	[Serializable()]
	public enum TagPeriods
	{
		/// <summary>
		/// Unspecified value.  For serializing only.
		/// </summary>
		[XmlIgnore]
		NotSpecified,

		/// <summary>
		/// Corresponds to <i>day</i>.
		/// </summary>
		[XmlEnum("day")]
		Day,

		/// <summary>
		/// Corresponds to <i>week</i>.
		/// </summary>
		[XmlEnum("week")]
		Week
	}

	/// <summary>
	/// Species a machine tag space for use in various Raw API calls, such
	/// as <code>FlickrNet.GetContactsMachineTags()</code>.
	/// </summary>
	/// <remarks>
	///	See <code>FlickrNet.TagSpaces</code>
	/// </remarks>
	[Serializable()]
	public enum TagSpaces
	{
		/// <summary>
		/// Unspecified value.  For serializing only.
		/// </summary>
		[XmlIgnore]
		NotAvailable,

		/// <summary>
		/// Corresponds to <i>TIFF</i>.
		/// </summary>
		[XmlEnum("TIFF")]
		TIFF,

		/// <summary>
		/// Corresponds to <i>EXIF</i>.
		/// </summary>
		[XmlEnum("EXIF")]
		EXIF,

		/// <summary>
		/// Corresponds to <i>GPS</i>.
		/// </summary>
		[XmlEnum("GPS")]
		GPS
	}

    /// <summary>
    /// The XmlEnum names must match the "stat" attribute text exactly, for example stat="fail"
    /// reads as Failed. Any other text makes deserialization throw rather than fall back to
    /// Unknown.
    /// </summary>
    [Serializable()]
    public enum ResponseStatus
    {
        /// <summary>
        /// The stat attribute has not been set, therefore unknown.
        /// </summary>
        [XmlEnum("unknown")]
        Unknown = 0,

        /// <summary>
        /// The response has be received successfully.
        /// </summary>
        [XmlEnum("ok")]
        OK = 1,

        /// <summary>
        /// The call has failed.
        /// </summary>
        [XmlEnum("fail")]
        Failed
    }
    #endregion

	#region Helper Classes
    /// <summary>
    /// Every reply type binds to the same "rsp" root, so the caller must pick the subclass that
    /// matches the method called; elements the chosen type does not declare land in AllElements
    /// instead of failing.
    /// </summary>
    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public class ResponseBase
    {
        /// <summary>
        /// An error returned.
        /// </summary>
        [XmlElement("err", Form = XmlSchemaForm.Unqualified)]
        public ResponseError Error;
        /// <summary>
        /// Status of the response.
        /// </summary>
        [XmlAttribute("stat", Form = XmlSchemaForm.Unqualified)]
        public ResponseStatus Status;
        /// <summary>
        /// All XML elements, used for debugging.
        /// </summary>
        [XmlAnyElement()]
        [NonSerialized]
        public System.Xml.XmlElement[] AllElements;
    }

    /// <summary>
    /// Filled from the "err" element when Status is Failed, for example code="1" msg="..." gives
    /// Code 1. It stays null on success, so check Status before reading it.
    /// </summary>
    [Serializable()]
    public class ResponseError
    {
        /// <summary>
        /// The attribute is declared as int, so a non-numeric code makes the whole reply fail to
        /// deserialize.
        /// </summary>
        [XmlAttribute("code", Form = XmlSchemaForm.Unqualified)]
        public int Code;
        [XmlAttribute("msg", Form = XmlSchemaForm.Unqualified)]
        public string Message;
    }

    [Serializable()]
    public class PhotoTag
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public string ID;

        [XmlAttribute("author", Form = XmlSchemaForm.Unqualified)]
        public string Author;

        [XmlAttribute("raw", Form = XmlSchemaForm.Unqualified)]
        public string Raw;

        /// <summary>
        /// The element text is the tag as shown, and Raw holds the form the author typed; the two
        /// can differ.
        /// </summary>
        [XmlText()]
        public string Tag;
    }

    [Serializable()]
    public sealed class SimpleValue
    {
        /// <summary>
        /// This wraps element text such as title or description, so an empty element gives an empty
        /// or null Value rather than a missing object.
        /// </summary>
        [XmlText()]
        public string Value;
    }

    [Serializable()]
    public sealed class RelatedTags
    {
        [XmlAttribute("source", Form = XmlSchemaForm.Unqualified)]
        public string Source;

        [XmlElement("tag", Form = XmlSchemaForm.Unqualified)]
        public SimpleValue[] Tags;
    }

    [Serializable()]
    public sealed class RawTag
    {
        [XmlAttribute("clean", Form = XmlSchemaForm.Unqualified)]
        public string Clean;

        [XmlElement("raw", Form = XmlSchemaForm.Unqualified)]
        public SimpleValue[] RawValues;
    }

    [Serializable()]
    public sealed class Ticket
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public string ID;

        /// <summary>
        /// Complete and Invalid are numeric status flags from the ticket reply, and non-numeric
        /// text throws.
        /// </summary>
        [XmlAttribute("complete", Form = XmlSchemaForm.Unqualified)]
        public int Complete;

        [XmlAttribute("invalid", Form = XmlSchemaForm.Unqualified)]
        public int Invalid;

        /// <summary>
        /// This is only meaningful once the ticket reports completion, and it stays null until
        /// then.
        /// </summary>
        [XmlAttribute("photoid", Form = XmlSchemaForm.Unqualified)]
        public string PhotoID;
    }

    [Serializable()]
    public sealed class PhotoSet
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public string ID;

        [XmlAttribute("url", Form = XmlSchemaForm.Unqualified)]
        public string Url;
    }
    #endregion

    #region UserInformation
    /// <summary>
    /// The "user" element supplies the nsid attribute and a child "url" element, which FlickrUrl
    /// reads.
    /// </summary>
    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class UserPhotosUrlResponse : ResponseBase
    {
        [XmlElement("user", Form = XmlSchemaForm.Unqualified)]
        public FlickrUrl UserPhotosUrl;
    }

#if false // Second copy of FlickrUrl: Response.cs holds the fuller copy, reading the url attribute as the reply sends it.
    [Serializable()]
    public sealed class FlickrUrl
    {
        [XmlAttribute("nsid", Form = XmlSchemaForm.Unqualified)]
        public string ID;

        /// <summary>
        /// This is read from a child element, not an attribute, unlike the URL on PhotoSet.
        /// </summary>
        [XmlElement("url", Form = XmlSchemaForm.Unqualified)]
        public string Url;
    }
#endif

    [Serializable()]
    public sealed class PhotoUrl
    {
        /// <summary>
        /// Type tells apart the several URLs a photo may list; Url is the element text.
        /// </summary>
        [XmlAttribute("type", Form = XmlSchemaForm.Unqualified)]
        public string Type;

        [XmlText()]
        public string Url;
    }

    [Serializable()]
    public sealed class PhotoUrls
    {
        [XmlElement("url", Form = XmlSchemaForm.Unqualified)]
        public PhotoUrl[] Urls;
    }
    #endregion

    #region Tags
    [Serializable()]
    public sealed class UserTags
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public string ID;

        [XmlElement("tags", Form = XmlSchemaForm.Unqualified)]
        public UserTagsList TagsList;
    }

    [Serializable()]
    public sealed class UserTagsList
    {
        [XmlElement("tag", Form = XmlSchemaForm.Unqualified)]
        public SimpleValue[] Tags;
    }

    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class UserTagsResponse : ResponseBase
    {
        [XmlElement("who", Form = XmlSchemaForm.Unqualified)]
        public UserTags UserTags;
    }

    [Serializable()]
    public sealed class PopularUserTag
    {
        /// <summary>
        /// This is read as int, so a missing count gives 0 and non-numeric text throws.
        /// </summary>
        [XmlAttribute("count", Form = XmlSchemaForm.Unqualified)]
        public int Count;

        [XmlText()]
        public string Tag;
    }

    [Serializable()]
    public sealed class PopularUserTags
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public string ID;

        [XmlElement("tags", Form = XmlSchemaForm.Unqualified)]
        public PopularUserTagsLists TagsList;
    }

    [Serializable()]
    public sealed class PopularUserTagsLists
    {
        [XmlElement("tag", Form = XmlSchemaForm.Unqualified)]
        public PopularUserTag[] Tags;
    }

    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class PopularUserTagsResponse : ResponseBase
    {
        [XmlElement("who", Form = XmlSchemaForm.Unqualified)]
        public PopularUserTags PopularUserTags;
    }

    [Serializable()]
    public sealed class RawTags
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public string ID;

        [XmlElement("tags", Form = XmlSchemaForm.Unqualified)]
        public RawTagsLists TagsList;
    }

    [Serializable()]
    public sealed class RawTagsLists
    {
        [XmlElement("tag", Form = XmlSchemaForm.Unqualified)]
        public RawTag[] Tags;
    }

    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class RawTagsResponse : ResponseBase
    {
        [XmlElement("who", Form = XmlSchemaForm.Unqualified)]
        public RawTags RawTags;
    }

    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class RelatedTagsResponse : ResponseBase
    {
        [XmlElement("tags", Form = XmlSchemaForm.Unqualified)]
        public RelatedTags RelatedTags;
    }
    #endregion

    #region Groups
    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class PublicGroupsResponse : ResponseBase
    {
        [XmlElement("groups", Form = XmlSchemaForm.Unqualified)]
        public PublicGroups PublicGroups;
    }
    #endregion

    #region Photos

    #region Gets All Photos Information
    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class PhotosResponse : ResponseBase
    {
        [XmlElement("photos", Form = XmlSchemaForm.Unqualified)]
        public Photos Photos;
    }

#if false // Second copy of Photos: Photos.cs holds the fuller copy (IPhotosPage); PhotoInformations served only this one.
    [Serializable()]
    public sealed class Photos
    {
        /// <summary>
        /// Page, Pages and PerPage describe the paging of this reply; PhotosList holds at most
        /// PerPage entries.
        /// </summary>
        [XmlAttribute("page", Form = XmlSchemaForm.Unqualified)]
        public int Page;

        [XmlAttribute("pages", Form = XmlSchemaForm.Unqualified)]
        public int Pages;

        [XmlAttribute("perpage", Form = XmlSchemaForm.Unqualified)]
        public int PerPage;

        /// <summary>
        /// This is kept as a string so that an empty or unusual date format cannot make the reply
        /// fail to deserialize; convert it into MinUploadDate afterwards.
        /// </summary>
        [XmlAttribute("minUploadDate", Form = XmlSchemaForm.Unqualified)]
        public string MinUploadDateRaw;

		/// <summary>
		/// The serializer never fills this field; it stays DateTime.MinValue until code converts
		/// MinUploadDateRaw into it.
		/// </summary>
		[XmlIgnore()]
		public DateTime MinUploadDate;

        /// <summary>
        /// This is kept as a string for the same reason as MinUploadDateRaw and pairs with
        /// MaxUploadDate.
        /// </summary>
        [XmlAttribute("maxUploadDate", Form = XmlSchemaForm.Unqualified)]
        public string MaxUploadDateRaw;

		/// <summary>
		/// The serializer never fills this field; it is DateTime.MinValue until set from
		/// MaxUploadDateRaw.
		/// </summary>
		[XmlIgnore()]
		public DateTime MaxUploadDate;

        /// <summary>
        /// Attribute names are case sensitive, so this reads only an attribute spelled exactly
        /// "total".
        /// </summary>
        [XmlAttribute("total", Form = XmlSchemaForm.Unqualified)]
        public int TotalPhotos;

        /// <summary>
        /// This is null, not an empty array, when the reply has no photo elements.
        /// </summary>
        [XmlElement("photo", Form = XmlSchemaForm.Unqualified)]
        public PhotoInformations[] PhotosList;
    }

    [Serializable()]
    public sealed class PhotoInformations
    {
        [XmlAttribute("info", Form = XmlSchemaForm.Unqualified)]
        public string Info;

        [XmlElement("tags", Form = XmlSchemaForm.Unqualified)]
        public PhotoTags Tags;

        [XmlElement("stats", Form = XmlSchemaForm.Unqualified)]
        public PhotoStats Stats;

		/// <summary>
		/// The person who posted the picture.  Only valid when GetPhotos method
		/// is called.
		/// </summary>
		[XmlIgnore()]
		public OwnerInfo Poster;

		/// <summary>
		/// The currently signed in user, who may or may not be the poster of the
		/// photo.  Only valid when GetPhotos is method called.
		/// </summary>
		[XmlIgnore()]
		public OwnerInfo CurrentUser;
    }
#endif
    #endregion

    #region Gets All Photos with Full Details
    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class PhotosFullDetailsResponse : ResponseBase
    {
        [XmlElement("photo", Form = XmlSchemaForm.Unqualified)]
        public FullPhotoDetails PhotoDetails;
    }

#if false // Second copy of FullPhotoDetails: Base.cs holds the fuller copy.
    [Serializable()]
    public sealed class FullPhotoDetails
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public string ID;

        [XmlAttribute("secret", Form = XmlSchemaForm.Unqualified)]
        public string Secret;

        [XmlAttribute("server", Form = XmlSchemaForm.Unqualified)]
        public string Server;

        /// <summary>
        /// This is kept as an int rather than bool, so test it against 0 instead of treating it as
        /// a flag type.
        /// </summary>
        [XmlAttribute("isfavorite", Form = XmlSchemaForm.Unqualified)]
        public int IsFavorite;

        [XmlAttribute("license", Form = XmlSchemaForm.Unqualified)]
        public int License;

        /// <summary>
        /// Only the listed XmlEnum texts "0", "90", "180" and "270" are accepted; "0" reads as
        /// NotSpecified.
        /// </summary>
        [XmlAttribute("rotation", Form = XmlSchemaForm.Unqualified)]
        public RotatationDegrees Rotation;

        [XmlAttribute("media", Form = XmlSchemaForm.Unqualified)]
        public string Media;

        [XmlAttribute("originalformat", Form = XmlSchemaForm.Unqualified)]
        public string OriginalFormat;

        [XmlAttribute("originalsecret", Form = XmlSchemaForm.Unqualified)]
        public string OriginalSecret;

        [XmlAttribute("commentsCount", Form = XmlSchemaForm.Unqualified)]
        public int CommentsCount;

        [XmlElement("owner", Form = XmlSchemaForm.Unqualified)]
        public OwnerInfo Owner;

        [XmlElement("editability", Form = XmlSchemaForm.Unqualified)]
        public PhotoEditability Editability;

        [XmlElement("title", Form = XmlSchemaForm.Unqualified)]
        public SimpleValue Title;

        [XmlElement("description", Form = XmlSchemaForm.Unqualified)]
        public SimpleValue Description;

        [XmlElement("visibility", Form = XmlSchemaForm.Unqualified)]
        public PhotoVisibility Visibility;

        [XmlElement("dates", Form = XmlSchemaForm.Unqualified)]
        public PhotoDates Dates;

        [XmlElement("permissions", Form = XmlSchemaForm.Unqualified)]
        public PhotoPermissions Permissions;

        [XmlElement("urls", Form = XmlSchemaForm.Unqualified)]
        public PhotoUrls Urls;

        /// <summary>
        /// Each "note" element inside the "notes" wrapper becomes one array entry; the value is
        /// null when the wrapper is absent.
        /// </summary>
        [XmlArray("notes", Form = XmlSchemaForm.Unqualified)]
        [XmlArrayItem("note", Form = XmlSchemaForm.Unqualified)]
        public Note[] Notes;

        [XmlElement("tags", Form = XmlSchemaForm.Unqualified)]
        public PhotoTags Tags;
    }
#endif

    [Serializable()]
    public sealed class OwnerInfo
    {
        [XmlAttribute("nsid", Form = XmlSchemaForm.Unqualified)]
        public string NSID;

        [XmlAttribute("username", Form = XmlSchemaForm.Unqualified)]
        public string UserName;

        [XmlAttribute("realname", Form = XmlSchemaForm.Unqualified)]
        public string RealName;

        [XmlAttribute("location", Form = XmlSchemaForm.Unqualified)]
        public string Location;
    }

#if false // Second copy of PhotoEditability: Response.cs holds the other copy.
    [Serializable()]
    public sealed class PhotoEditability
    {
        /// <summary>
        /// Like CanAddMeta, this is an int flag where a nonzero value means the action is allowed.
        /// </summary>
        [XmlAttribute("cancomment", Form = XmlSchemaForm.Unqualified)]
        public int CanComment;

        [XmlAttribute("canaddmeta", Form = XmlSchemaForm.Unqualified)]
        public int CanAddMeta;
    }
#endif

    [Serializable()]
    public sealed class PhotoVisibility
    {
        /// <summary>
        /// XmlSerializer reads bool from "1"/"0" as well as "true"/"false", so ispublic="1" gives
        /// true. Any other text throws.
        /// </summary>
        [XmlAttribute("ispublic", Form = XmlSchemaForm.Unqualified)]
        public bool IsPublic;

        [XmlAttribute("isfamily", Form = XmlSchemaForm.Unqualified)]
        public bool IsFamily;

        [XmlAttribute("isfriend", Form = XmlSchemaForm.Unqualified)]
        public bool IsFriend;
    }

#if false // Second copy of PhotoDates: Base.cs holds the fuller copy.
    [Serializable()]
    public sealed class PhotoDates
    {
        /// <summary>
        /// This is read as a number, so an empty or non-numeric "posted" attribute makes
        /// deserialization throw.
        /// </summary>
        [XmlAttribute("posted", Form = XmlSchemaForm.Unqualified)]
        public long PostedRaw;

		/// <summary>
		/// This is not set by the serializer; it holds DateTime.MinValue until derived from
		/// PostedRaw.
		/// </summary>
		[XmlIgnore()]
		public DateTime Posted;

        /// <summary>
        /// The taken date arrives as text rather than a number, so it is kept raw and parsed
        /// separately into Taken.
        /// </summary>
        [XmlAttribute("taken", Form = XmlSchemaForm.Unqualified)]
        public string TakenRaw;

		/// <summary>
		/// This is not set by the serializer; derive it from TakenRaw. TakenGranularity describes
		/// how precise that value is.
		/// </summary>
		[XmlIgnore()]
		public DateTime Taken;

        [XmlAttribute("takengranularity", Form = XmlSchemaForm.Unqualified)]
        public int TakenGranularity;

        /// <summary>
        /// This is numeric like PostedRaw, and a missing attribute leaves it at 0.
        /// </summary>
        [XmlAttribute("lastupdate", Form = XmlSchemaForm.Unqualified)]
        public long LastUpdateRaw;

		/// <summary>
		/// This is not set by the serializer; derive it from LastUpdateRaw.
		/// </summary>
		[XmlIgnore()]
		public DateTime LastUpdate;
    }
#endif

    [Serializable()]
    public sealed class PhotoPermissions
    {
        /// <summary>
        /// The attribute values -1 to 4 map to PermissionGroups through XmlEnum, for example
        /// permcomment="3" gives Family. Unlisted numbers throw.
        /// </summary>
        [XmlAttribute("permcomment", Form = XmlSchemaForm.Unqualified)]
        public PermissionGroups PermComment;

        [XmlAttribute("permaddmeta", Form = XmlSchemaForm.Unqualified)]
        public PermissionGroups PermAddMeta;
    }

    [Serializable()]
    public sealed class Note
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public string ID;

        [XmlAttribute("author", Form = XmlSchemaForm.Unqualified)]
        public string Author;

        [XmlAttribute("authorname", Form = XmlSchemaForm.Unqualified)]
        public string AuthorName;

        /// <summary>
        /// X, Y, Width and Height are the note's box in the photo, read separately from their
        /// attributes.
        /// </summary>
        [XmlAttribute("x", Form = XmlSchemaForm.Unqualified)]
        public int X;

        [XmlAttribute("y", Form = XmlSchemaForm.Unqualified)]
        public int Y;

        [XmlAttribute("w", Form = XmlSchemaForm.Unqualified)]
        public int Width;

        [XmlAttribute("h", Form = XmlSchemaForm.Unqualified)]
        public int Height;

		/// <summary>
		/// This is ignored by the serializer, so it is never filled from the X, Y, Width and Height
		/// attributes.
		/// </summary>
		[XmlIgnore()]
		private System.Drawing.Rectangle noteLocation;

		/// <summary>
		/// The location in the photo that the note applies to.
		/// </summary>
		[XmlIgnore()]
		public System.Drawing.Rectangle Location
		{
			// This returns the backing field as it stands, which is an empty Rectangle unless
			// noteLocation is assigned.
			get	{
				return noteLocation;
			}
			
		}

        /// <summary>
        /// The note text is the element's inner text, not an attribute.
        /// </summary>
        [XmlText()]
        public string Value;
    }
    #endregion

    #region Photo Sizes
    [Serializable()]
    public sealed class PhotoSize
    {
        [XmlAttribute("label", Form = XmlSchemaForm.Unqualified)]
        public string Label;

        [XmlAttribute("width", Form = XmlSchemaForm.Unqualified)]
        public int Width;

        [XmlAttribute("height", Form = XmlSchemaForm.Unqualified)]
        public int Height;

        [XmlAttribute("source", Form = XmlSchemaForm.Unqualified)]
        public string Source;

        /// <summary>
        /// Source and Url are distinct attributes; one is the image file and the other the page for
        /// that size.
        /// </summary>
        [XmlAttribute("url", Form = XmlSchemaForm.Unqualified)]
        public string Url;
    }

    [Serializable()]
    public sealed class PhotoSizes
    {
        [XmlElement("size", Form = XmlSchemaForm.Unqualified)]
        public PhotoSize[] Sizes;
    }

    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class PhotoSizesResponse : ResponseBase
    {
        [XmlElement("sizes", Form = XmlSchemaForm.Unqualified)]
        public PhotoSizes Sizes;
    }
    #endregion

    #region Camera Information
    /// <summary>
	/// Class for representing a given camera make and model
	/// </summary>
	public sealed class Camera
	{
		/// <summary>
		/// Plain backing fields with no validation; any values, including null or a negative count,
		/// are accepted.
		/// </summary>
		private string brand;
		private string model;
		private int count;

		/// <summary>
		/// The brand of camera ie <i>Canon</i>
		/// </summary>
		public string Brand
		{
			get {return brand;}
			set {brand = value;}
		}

		/// <summary>
		/// The model of camera ie <i>Canon Digital IXUS</i>
		/// </summary>
		public string Model
		{
			get {return model;}
			set {model = value;}
		}

		/// <summary>
		/// The number of photos uploaded with a given camera
		/// </summary>
		public int Count
		{
			get {return count;}
			set {count = value;}
		}
	}
    #endregion

    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class PhotoSetPhotosResponse : ResponseBase
    {
        [XmlElement("photoset", Form = XmlSchemaForm.Unqualified)]
        public PhotoSetPhotos PhotoSetPhotos;
    }

    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class PhotoSetResponse : ResponseBase
    {
        /// <summary>
        /// This is a single set, read from one "photoset" element, despite the plural field name.
        /// </summary>
        [XmlElement("photoset", Form = XmlSchemaForm.Unqualified)]
        public PhotoSet PhotoSets;
    }

    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class PhotoSetsResponse : ResponseBase
    {
        [XmlElement("photosets", Form = XmlSchemaForm.Unqualified)]
        public PhotoSets PhotoSets;
    }

    [Serializable()]
    public sealed class PhotoSetDetails
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public string ID;

        [XmlAttribute("owner", Form = XmlSchemaForm.Unqualified)]
        public string Owner;

        [XmlAttribute("primary", Form = XmlSchemaForm.Unqualified)]
        public string Primary;

        /// <summary>
        /// This is the count of photos in the set as reported, not the length of any array here.
        /// </summary>
        [XmlAttribute("photos", Form = XmlSchemaForm.Unqualified)]
        public int Photos;

        [XmlElement("title", Form = XmlSchemaForm.Unqualified)]
        public SimpleValue Title;

        [XmlElement("description", Form = XmlSchemaForm.Unqualified)]
        public SimpleValue Description;
    }

    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class PhotoSetDetailsResponse : ResponseBase
    {
        [XmlElement("photoset", Form = XmlSchemaForm.Unqualified)]
        public PhotoSetDetails PhotoSetDetails;
    }

#if false // Second copy of PhotoSetPhotos: PhotoSetPhotos.cs holds the fuller copy (IPhotosPage); PhotoSetDescription served only this one.
    /// <summary>
    /// Paging here works like Photos: PhotoSet holds at most PerPage entries of page Page out of
    /// Pages.
    /// </summary>
    [Serializable()]
    public sealed class PhotoSetPhotos
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public string ID;

        /// <summary>
        /// This holds the id of the set's primary photo, which is one of the PhotoSet entries' IDs
        /// when that photo is on this page.
        /// </summary>
        [XmlAttribute("primary", Form = XmlSchemaForm.Unqualified)]
        public string PrimaryPhotoID;

        [XmlAttribute("page", Form = XmlSchemaForm.Unqualified)]
        public int Page;

        [XmlAttribute("pages", Form = XmlSchemaForm.Unqualified)]
        public int Pages;

        [XmlAttribute("perpage", Form = XmlSchemaForm.Unqualified)]
        public int PerPage;

        /// <summary>
        /// The attribute name is case sensitive, so only "total" in lower case is read.
        /// </summary>
        [XmlAttribute("total", Form = XmlSchemaForm.Unqualified)]
        public int Total;

        /// <summary>
        /// This is null when the set page is empty.
        /// </summary>
        [XmlElement("photo", Form = XmlSchemaForm.Unqualified)]
        public PhotoSetDescription[] PhotoSet;
    }

    [Serializable()]
    public sealed class PhotoSetDescription
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public string ID;

        [XmlAttribute("secret", Form = XmlSchemaForm.Unqualified)]
        public string Secret;

        [XmlAttribute("server", Form = XmlSchemaForm.Unqualified)]
        public string Server;

        [XmlAttribute("title", Form = XmlSchemaForm.Unqualified)]
        public string Title;

        /// <summary>
        /// This is kept as raw text, typically "1" or "0", and is not converted to bool.
        /// </summary>
        [XmlAttribute("isprimary", Form = XmlSchemaForm.Unqualified)]
        public string Primary;
    }
#endif
    #endregion

    #region Comments
    /// <summary>
    /// This wraps the comment list for one photo set.
    /// </summary>
    [Serializable()]
    public sealed class PhotoSetCommentsList
    {
        /// <summary>
        /// The set id is an attribute on "comments", so it is present even when CommentsList is
        /// null.
        /// </summary>
        [XmlAttribute("photoset_id", Form = XmlSchemaForm.Unqualified)]
        public string PhotoSetID;

        [XmlElement("comment", Form = XmlSchemaForm.Unqualified)]
        public CommentDetails[] CommentsList;
    }

    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class PhotoSetCommentsListResponse : ResponseBase
    {
        [XmlElement("comments", Form = XmlSchemaForm.Unqualified)]
        public PhotoSetCommentsList Comments;
    }
    #endregion

    /// <summary>
    /// This is not serialized and carries no XmlEnum names; it is used only within the program.
    /// </summary>
    public enum TargetProvider
    {
        Unknown,
        Flickr,
        Hq23
    }

    [Serializable()]
    public sealed class Uploader
    {
        /// <summary>
        /// One entry is created per "ticket" element, and the array is null when the reply lists
        /// none.
        /// </summary>
        [XmlElement("ticket", Form = XmlSchemaForm.Unqualified)]
        public Ticket[] Tickets;
    }

    [Serializable()]
    public sealed class SuccessfullUpload
    {
        /// <summary>
        /// The id is text and is kept as a string like the other photo ids.
        /// </summary>
        [XmlText()]
        public string PhotoID;
    }

    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class UploaderResponse : ResponseBase
    {
        [XmlElement("uploader", Form = XmlSchemaForm.Unqualified)]
        public Uploader Uploader;
    }

    /// <summary>
    /// This has the same shape as UploaderResponse; it is kept as a separate type so each call
    /// names its own reply.
    /// </summary>
    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class CheckTicketResponse : ResponseBase
    {
        [XmlElement("uploader", Form = XmlSchemaForm.Unqualified)]
        public Uploader Uploader;
    }

    [XmlRoot("rsp", Namespace = "", IsNullable = false)]
    [Serializable()]
    public sealed class SuccessfullUploadResponse : ResponseBase
    {
        /// <summary>
        /// The uploaded photo id is the inner text of "photoid", not an attribute.
        /// </summary>
        [XmlElement("photoid", Form = XmlSchemaForm.Unqualified)]
        public SuccessfullUpload UploadResult;
    }

#if false // Second copy of TransferProgressEventArgs and FlickrPhotoEventArgs: their own files hold the fuller copies.
    /// <summary>
    /// Only PercentComplete is carried; senders are expected to keep it in 0 to 100.
    /// </summary>
    [Serializable()]
    public class TransferProgressEventArgs : EventArgs
    {
        /// <summary>
        /// The percentage that the file transfer has been completed.
        /// </summary>
        public int PercentComplete;
    }

    /// <summary>
    /// This event argument contains information on the file that is getting
    /// trasnfered.  It is also passed when transfer has been completed and
    /// identifies whether the file has been successfully transfer or not.
    /// </summary>
    [Serializable()]
    public class FlickrPhotoEventArgs : EventArgs
    {
        /// <summary>
        /// Full path on client computer where the photo is being transferred
        /// from.
        /// </summary>
        public string PhotoPath;

        /// <summary>
        /// The current status of transfer.
        /// </summary>
        public TransferState Status;
    }
#endif

    #region Delegates
    /// <summary>
    /// Delegate used to send events to developers.
    /// </summary>
    public delegate void TransferStartedHandler(object sender, FlickrPhotoEventArgs e);
    /// <summary>
    /// It is raised with the percentage during a transfer, between the started and finished events.
    /// </summary>
    public delegate void TransferProgressHandler(object sender, TransferProgressEventArgs e);
    /// <summary>
    /// It is raised once per file with the final TransferState, whether the transfer succeeded or
    /// failed.
    /// </summary>
    public delegate void TransferFinishedHandler(object sender, FlickrPhotoEventArgs e);
    #endregion
}
