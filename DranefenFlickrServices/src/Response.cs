using System;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
	#region Raw Response serialization classes

	#region Sub Reponse classes
	
	/// <summary>
	/// The context response - photosets and photopools
	/// 
	/// http://www.flickr.com/services/rest/?&method=flickr.photos.getAllContexts&api_key=YOUR_API_KEY
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class AllContextsResponse : Dranefen.FlickrServices.ResponseBase
	{
		/// <summary>
		/// The elements are flattened, with no wrapper. If a reply has no set element the array
		/// stays null rather than empty, so check for null before taking Length or looping.
		/// </summary>
		[XmlElement("set", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Context[] Sets;
		/// <summary>
		/// Pools follows the same rule as Sets: with no pool element the field is null.
		/// </summary>
		[XmlElement("pool", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Context[] Pools;
	}	
	

	///<summary>
	/// Represents one argument for a given Flickr API method
	/// 
	/// http://www.flickr.com/services/api/flickr.auth.checkToken.html
	/// http://www.flickr.com/services/api/flickr.auth.getFrob.html
	/// http://www.flickr.com/services/api/flickr.test.login.html
	/// http://www.flickr.com/services/api/reflection.html
	/// </summary>
	[Serializable]
	public sealed class ApiArgument
	{
		[XmlAttribute("name", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Name;
		/// <summary>
		/// Optional is a 0 or 1 integer from the attribute. A missing attribute reads as 0, the
		/// same as required.
		/// </summary>
		[XmlAttribute("optional", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Optional;
		/// <summary>
		/// The argument's description is the element's inner text, not an attribute.
		/// </summary>
		[XmlText()]
		public string Description;
	}

	///<summary>
	/// A collection of <see cref="ApiArgument" />s
	/// 
	/// http://www.flickr.com/services/api/flickr.auth.checkToken.html
	/// http://www.flickr.com/services/api/flickr.auth.getFrob.html
	/// http://www.flickr.com/services/api/flickr.test.login.html
	/// http://www.flickr.com/services/api/reflection.html
	/// </summary>
	[Serializable]
	public sealed class ApiArguments
	{
		[XmlElement("argument", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public ApiArgument[] Arguments;
	}

	///<summary>
	/// Represents an error generated from a given API call.
	/// 
	/// http://www.flickr.com/services/api/flickr.auth.checkToken.html
	/// http://www.flickr.com/services/api/flickr.auth.getFrob.html
	/// http://www.flickr.com/services/api/flickr.test.login.html
	/// http://www.flickr.com/services/api/reflection.html
	/// </summary>
	[Serializable]
	public sealed class ApiError
	{
		[XmlAttribute("code", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Code;
		[XmlAttribute("message", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Message;
		/// <summary>
		/// The explanation is the element's inner text. Code and Message come from attributes.
		/// </summary>
		[XmlText()]
		public string Explanation;
	}

	///<summary>
	/// A collection of <see cref="ApiError" />s
	/// 
	/// http://www.flickr.com/services/api/flickr.auth.checkToken.html
	/// http://www.flickr.com/services/api/flickr.auth.getFrob.html
	/// http://www.flickr.com/services/api/flickr.test.login.html
	/// http://www.flickr.com/services/api/reflection.html
	/// </summary>
	[Serializable]
	public sealed class ApiErrors
	{
		[XmlElement("error", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public ApiError[] Errors;
	}

	///<summary>
	/// Represents a flickr method
	/// 
	/// http://www.flickr.com/services/api/flickr.auth.checkToken.html
	/// http://www.flickr.com/services/api/flickr.auth.getFrob.html
	/// http://www.flickr.com/services/api/flickr.test.login.html
	/// http://www.flickr.com/services/api/reflection.html
	/// </summary>
	[Serializable]
	public sealed class ApiMethod
	{
		[XmlAttribute("name", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Name;
		/// <summary>
		/// NeedsLogin is an integer flag, so a missing attribute reads as 0.
		/// </summary>
		[XmlAttribute("needslogin", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int NeedsLogin;
		/// <summary>
		/// Description, Response and Explanantion are each nested elements read into SimpleValue,
		/// and each is null when its element is absent.
		/// </summary>
		[XmlElement("description", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public SimpleValue Description;
		[XmlElement("response", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public SimpleValue Response;
		[XmlElement("explanation", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public SimpleValue Explanantion;
	}

	/// <summary>
	/// The flickr response for a call to flickr.reflection.getMethodInfo.
	/// 
	/// http://www.flickr.com/services/api/flickr.reflection.getMethodInfo.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class ApiMethodResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("method", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public ApiMethod Method;
		[XmlElement("arguments", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public ApiArguments Arguments;
		/// <summary>
		/// With no errors element this field is null. When it is present but empty, Errors.Errors
		/// is null.
		/// </summary>
		[XmlElement("errors", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public ApiErrors Errors;
	}

	///<summary>
	/// The flickr response for a call to flickr.auth.checkToken.
	/// 
	/// http://www.flickr.com/services/api/flickr.auth.checkToken.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class AuthResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("auth", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Auth Auth;
	}

	/// <summary>
	/// The top level entity for the response for a request of all of a user's blogs.
	/// 
	/// http://www.flickr.com/services/api/flickr.blogs.getList.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class BlogsResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("blogs", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Blogs Blogs;
	}

	/// <summary>
	/// The kind of data held by a cached item.
	/// </summary>
	public enum CacheItemType
	{
		/// <summary>
		/// NotDefined is 0, so it is what a newly created or unset field holds.
		/// </summary>
		NotDefined = 0,
		ByteArray = 1,
		String = 2,
	}

	/// <summary>
	/// How long responses are cached, in ticks.
	/// </summary>
	public enum CachingModes : long
	{
		/// <summary>
		/// A zero span is the default value of this enum, so a field that was never set reads as
		/// None.
		/// </summary>
		None = 0L,
		/// <summary>
		/// One tick is 100 ns, so 600,000,000 ticks is 60 seconds. OneHour is 36,000,000,000 ticks
		/// (3,600 s) and OneDay is 864,000,000,000 ticks (86,400 s).
		/// </summary>
		OneMinute = 600000000L,
		OneHour = 36000000000L,
		OneDay = 864000000000L,
		/// <summary>
		/// Infinite sits one tick above OneDay and Custom two ticks above it, so neither can equal
		/// a real duration listed here. Read as a plain tick count, Infinite is still only about
		/// 86,400.0000001 seconds, so any code that treats these as spans must test for them by
		/// name first.
		/// </summary>
		Infinite = 864000000001L,
		Custom = 864000000002L,
	}

	/// <summary>
	/// The response for a request of a category of groups.
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class CategoryResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("category", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Category Category;
	}

	///<summary>
	/// Really a simple class to represent the ID of a comment
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.comments.addComment.html
	/// http://www.flickr.com/services/api/flickr.photos.comments.editComment.html
	/// </summary>
	[Serializable]
	public sealed class CommentID
	{
		[XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ID;
	}

	/// <summary>
	/// A simple class, representing the response returned from a call of  flickr.photos.comments.addComment. The response for a
	/// request to update a given comment is expected to be blank. If a comment 
	/// is returned, however, this is the envelope class.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.comments.addComment.html
	/// http://www.flickr.com/services/api/flickr.photos.comments.editComment.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class CommentIDResponse : Dranefen.FlickrServices.ResponseBase
	{
		/// <summary>
		/// A reply to an edit is expected to carry no comment element, so CommentID is null on
		/// success and callers must allow for that.
		/// </summary>
		[XmlElement("comment", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public CommentID CommentID;
	}

	/// <summary>
	/// Filters used when requesting a user's contacts.
	/// </summary>
	public enum ContactFilters
	{
		/// <summary>
		/// NotSpecified is 0 and is therefore the default. Both (3) is its own value here, not
		/// Friends | Familiy combined as flags.
		/// </summary>
		NotSpecified = 0,
		Friends = 1,
		Familiy = 2,
		Both = 3,
		Neither = 4,
	}

	/// <summary>
	/// The top level entity for the response for a request of all of a user's contacts.
	/// 
	/// http://www.flickr.com/services/api/flickr.contacts.getList.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class ContactsResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("contacts", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Contacts Contacts;
	}

	///<summary>
	/// Represents a generic Flickr context item - either a set or pool. 
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getAllContexts.html
	/// </summary>
	[Serializable]
	public sealed class Context
	{
		/// <summary>
		/// The same shape is used for both set and pool entries in AllContextsResponse.
		/// </summary>
		[XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ID;
		[XmlAttribute("title", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Title;
	}

	/// <summary>
	/// Represents a response object for the call flickr.photos.contexts.getNextPhoto.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.contexts.getNextPhoto.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class ContextPhotosResponse : Dranefen.FlickrServices.ResponseBase
	{
		/// <summary>
		/// Either element may be absent, for example at the first or last photo of a context. The
		/// matching field is then null.
		/// </summary>
		[XmlElement("prevphoto", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public ContextPhoto PrevPhoto;
		[XmlElement("nextphoto", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public ContextPhoto NextPhoto;
	}

	/// <summary>
	/// The kinds of entities that can be requested.
	/// </summary>
	public enum EntityTypes
	{
		/// <summary>
		/// Every value is explicit, so inserting a new member does not renumber the others. Stored
		/// or cached values keep their meaning only while these numbers stay fixed.
		/// </summary>
		PhotoFullDetails = 0,
		PhotoDates = 1,
		PhotoPerms = 2,
		PhotoTags = 3,
		PhotoSizes = 4,
		PhotoComments = 5,
		PhotoExif = 6,
		PhotoFavorites = 7,
		PhotoContent = 8,
		PhotoContexts = 9,
		UntaggedPhotoCollection = 10,
		NotInSetPhotoCollection = 11,
		RecentPhotosCollection = 12,
		WithGeoPhotosCollection = 13,
		WithoutGeoPhotosCollection = 14,
		RecentlyUpdatesPhotoCollection = 15,
		ContactPhotosCollection = 16,
		ContactPublicPhotosCollection = 17,
		FavoritesList = 18,
		/// <summary>
		/// NotSpecified is 19, not 0, so default(EntityTypes) and any unset field read as
		/// PhotoFullDetails. Test for NotSpecified explicitly rather than relying on the default.
		/// </summary>
		NotSpecified = 19,
	}
	
	///<summary>
	/// A simple property bag class that extends and mirrors the EXIF 2.2 specification.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getExif.html
	/// http://www.flickr.com/services/api/response.xmlrpc.html
	/// </summary>
	[Serializable]
	public sealed class ExifProperties
	{
		[XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ID;
		[XmlAttribute("secret", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Secret;
		/// <summary>
		/// Server is parsed as a whole number. An empty or non-numeric attribute makes
		/// XmlSerializer throw for the whole reply, and a missing one leaves 0.
		/// </summary>
		[XmlAttribute("server", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Server;
		/// <summary>
		/// Each exif element becomes one entry. With none the array is null, not empty.
		/// </summary>
		[XmlElement("exif", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public ExifProperty[] Properties;
	}
	
	///<summary>
	/// The response for a request of the EXIF properties of a photo.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getExif.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class ExifPropertiesResponse : Dranefen.FlickrServices.ResponseBase
	{
		/// <summary>
		/// ExifPropertiesResponse, PhotoFavoritesResponse, PhotoFullTagsResponse and
		/// PhotoLocationResponse all read a "photo" element. Only the requested envelope type
		/// decides which shape is filled.
		/// </summary>
		[XmlElement("photo", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public ExifProperties ExifProperties;
	}

	///<summary>
	/// Represents a single EXIF entity
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getExif.html
	/// http://www.flickr.com/services/api/response.xmlrpc.html
	/// </summary>
	[Serializable]
	public sealed class ExifProperty
	{
		[XmlAttribute("tagspace", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string TagSpace;
		[XmlAttribute("tagspaceid", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int TagSpaceID;
		[XmlAttribute("tag", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Tag;
		[XmlAttribute("label", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Label;
		/// <summary>
		/// Raw and Clean are child elements; a property without a clean element leaves Clean null.
		/// </summary>
		[XmlElement("raw", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Raw;
		[XmlElement("clean", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Clean;
	}

	///<summary>
	/// A simple class, representing a structure that encapsulates data about a URL exposed by Flickr. 
	/// 
	/// http://www.flickr.com/services/api/flickr.urls.lookupGroup.html
	/// http://www.flickr.com/services/api/flickr.urls.lookupUser.html
	/// </summary>
	[Serializable]
	public sealed class FlickrUrl
	{
		[XmlAttribute("nsid", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string NSID;
		[XmlAttribute("url", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Url;
	}

	///<summary>
	/// Represents a set of photos - images and videos - including 
	/// details such as title, description and the id and nsid of the primary photo.
	/// 
	/// http://www.flickr.com/services/api/flickr.photosets.getInfo.html
	/// </summary>
	[Serializable]
	public sealed class FullPhotoSetDetails
	{
		/// <summary>
		/// Primary is the id of the set's primary photo, held as text.
		/// </summary>
		[XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ID;
		[XmlAttribute("primary", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Primary;
		[XmlAttribute("secret", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Secret;
		/// <summary>
		/// As with Server elsewhere, the attribute must be an integer or deserialization fails. A
		/// missing attribute reads as 0.
		/// </summary>
		[XmlAttribute("server", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Server;
		[XmlAttribute("photos", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Photos;
		/// <summary>
		/// Title and Description are child elements, unlike the id and count fields, which are
		/// attributes.
		/// </summary>
		[XmlElement("title", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Title;
		[XmlElement("description", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Description;
	}

	///<summary>
	/// A class representing Flickr tags that include the name of the original author of the tag.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getFullTags.html
	/// </summary>
	[Serializable]
	public sealed class FullTag : PhotoTag
	{
		[XmlAttribute("authorname", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string AuthorName;
	}

	///<summary>
	/// An classed used to group a collection of tags
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getFullTags.html
	/// http://www.flickr.com/services/api/flickr.photos.getTags.html
	/// </summary>
	[Serializable]
	public sealed class FullTags
	{
		/// <summary>
		/// Every tag element becomes a FullTag, so it also accepts the PhotoTag attributes it
		/// inherits. The array is null when no tag is present.
		/// </summary>
		[XmlElement("tag", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public FullTag[] Tags;
	}

	///<summary>
	///  Represents the response for a call to flickr.photos.geo.getPerms.
	///  
	///  flickr.photos.geo.getPerms.html
	/// </summary>
	[Serializable]
	public sealed class GeoPermissions
	{
		[XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ID;
		/// <summary>
		/// These flags are read as integers, not bool, so test them as 1 or 0 (or non-zero) instead
		/// of comparing to true.
		/// </summary>
		[XmlAttribute("ispublic", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int IsPublic;
		[XmlAttribute("iscontact", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int IsContact;
		[XmlAttribute("isfriend", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int IsFriend;
		[XmlAttribute("isfamily", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int IsFamily;
	}

	///<summary>
	/// Represents the response for a call to flickr.photos.geo.getPerms.
	/// 
	/// flickr.photos.geo.getPerms.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class GeoPermissionsResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("perms", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public GeoPermissions Permissions;
	}

	/// <summary>
	/// Represents Flickr specified permissions granularity.
	/// 
	/// http://www.flickr.com/services/api/request.rest.html
	/// </summary>
	[Serializable]
	public enum Granularity
	{
		/// <summary>Relating to a 0 value</summary>
		[XmlEnum("0")]
		Full = 0,
		/// <summary>Relating to a 4 value</summary>
		[XmlEnum("4")]
		YearAndMonth = 4,
		/// <summary>Relating to a 6 value</summary>
		[XmlEnum("6")]
		YearOnly = 6,
		/// <summary>Relating to a value that shouldn't be serialized.</summary>
		[XmlIgnore]
		NotSpeficied = 7
	}

	/// <summary>
	/// Represents the response for a call to flickr.groups.getInfo.
	/// 
	/// http://www.flickr.com/services/api/flickr.groups.getInfo.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class GroupDetailsResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("group", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public GroupDetails GroupDetails;
	}
	

	///<summary>
	/// The response for flickr.groups.search.
	/// 
	/// http://www.flickr.com/services/api/flickr.groups.search.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class GroupSearchResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("groups", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public GroupSearchResults SearchResults;
	}

	/// <summary>
	/// Represents a single group result.
	/// 
	/// http://www.flickr.com/services/api/flickr.groups.search.html
	/// </summary>
	[Serializable]
	public sealed class GroupSearchResult
	{
		/// <summary>
		/// EighteenPlus is an integer flag read from the attribute, so a missing attribute reads as
		/// 0.
		/// </summary>
		[XmlAttribute("nsid", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string NSID;
		[XmlAttribute("name", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Name;
		[XmlAttribute("eighteenplus", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int EighteenPlus;
	}

	/// <summary>
	/// Set Poolage Restriction
	/// 
	/// http://www.flickr.com/services/api/flickr.groups.pools.getGroups.html
	/// </summary>
	[Serializable]
	public sealed class GroupThrottle
	{
		/// <summary>
		/// Count must be a whole number to parse. Remaining is kept as text, so any value,
		/// including an empty one, reads without error and needs its own parse before arithmetic.
		/// </summary>
		[XmlAttribute("count", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Count;
		[XmlAttribute("mode", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Mode;
		[XmlAttribute("remaining", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Remaining;
	}

	/// <summary>
	/// If the call succeeded the response should look something like:
	/// 
	/// <rsp stat="ok"> 
	///    <group nsid="#GROUP-ID" url="http://www.flickr.com/groups/#GROUP-NAME/" />
	/// </rsp>
	/// 
	/// http://www.flickr.com/services/api/flickr.urls.lookupGroup.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class GroupUrlResponse : Dranefen.FlickrServices.ResponseBase
	{
		/// <summary>
		/// GroupUrlResponse and LookupGroupResponse both map the "group" element, but to different
		/// shapes. Unknown attributes and elements are ignored, so parsing with the wrong envelope
		/// gives empty fields instead of an error.
		/// </summary>
		[XmlElement("group", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public FlickrUrl GroupUrl;
	}

	///<summary>
	/// An instance of this class represents a Flickr hottag. A hottag is a collection of hot,
	/// popular tags that have been scored based on the tag's popularity.
	/// 
	/// http://www.flickr.com/services/api/flickr.tags.getHotList.html
	/// </summary>
	[Serializable]
	public sealed class HotTag
	{
		/// <summary>
		/// Score is a required integer; non-numeric text fails the parse, and a missing attribute
		/// reads as 0.
		/// </summary>
		[XmlAttribute("score", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Score;
		/// <summary>
		/// The tag name is the element's inner text; the score is an attribute.
		/// </summary>
		[XmlText()]
		public string Tag;
	}

	///<summary>
	/// An instance of this class contains a collection of hot tags - a group of "hot" tags that have
	/// been scored and sorted (a HotTag is an instance of this type).
	///
	/// http://www.flickr.com/services/api/flickr.tags.getHotList.html
	/// </summary>
	[Serializable]
	public sealed class HotTags
	{
		/// <summary>
		/// The attribute text must match a TagPeriods member, or that member's XmlEnum text. An
		/// unknown value makes the whole reply fail to deserialize, not just this field.
		/// </summary>
		[XmlAttribute("period", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public TagPeriods Period;
		[XmlAttribute("count", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Count;
		/// <summary>
		/// The tags are flattened under hottags; with none the array is null, whatever Count says.
		/// </summary>
		[XmlElement("tag", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public HotTag[] Tags;
	}

	///<summary>
	/// A class representing the root response of the call flickr.tags.getHotList.
	/// 
	/// http://www.flickr.com/services/api/flickr.tags.getHotList.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class HotTagsResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("hottags", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public HotTags HotTags;
	}

	/// <summary>
	/// Controls and reports on the response cache.
	/// </summary>
	public interface ICachingManager
	{
		void Clear();
		void Flush();
		void SetCacheFolderSize(long maximumSizeInBytes);
		void SetCacheBufferSize(long maximumSizeInBytes);
		void SetMinimumCacheItemSize(long minimumCacheItemSizeInBytes);
		int TotalCachedItems { get; }
		long MaximumCacheFolderSize { get; }
		long TotalCacheFolderSize { get; }
		long MaximumCacheBufferSize { get; }
		long TotalCacheBufferSize { get; }
		long MinimumCacheItemSize { get; }
	}

	/// <summary>
	/// Paging details of a paged response.
	/// </summary>
	public interface IPageDetails
	{
		long Page { get; }
		long Pages { get; }
		long Total { get; }
		long PerPage { get; }
	}

	/// <summary>
	/// Anything that carries a photo ID.
	/// </summary>
	public interface IPhotoID
	{
		/// <summary>
		/// As with PhotoIDCollection, this XmlIgnore does not reach the implementing property; each
		/// implementer has to repeat it.
		/// </summary>
		[XmlIgnore]
		string ID { get; }
	}

	/// <summary>
	/// A page of photos.
	/// </summary>
	public interface IPhotosPage : IPageDetails
	{
		/// <summary>
		/// Attributes on an interface member are not carried over to the implementing property. An
		/// implementer that goes through XmlSerializer needs its own XmlIgnore here, because an
		/// interface-typed array cannot be serialized.
		/// </summary>
		[XmlIgnore]
		IPhotoID[] PhotoIDCollection { get; }
	}

	///<summary>
	/// A license class
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.licenses.getInfo.html
	/// 
	/// <license id="1" name="Attribution-NonCommercial-ShareAlike License"
	///	url="http://creativecommons.org/licenses/by-nc-sa/2.0/"/>
	/// </summary>
	[Serializable]
	public sealed class License
	{
		[XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ID;
		[XmlAttribute("name", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Name;
		[XmlAttribute("url", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Url;
	}

	/// <summary>
	/// The list of licenses available for uploaded photos.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.licenses.getInfo.html
	/// </summary>
	[Serializable]
	public sealed class Licenses
	{
		/// <summary>
		/// LicenseList is null when no license element is present.
		/// </summary>
		[XmlElement("license", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public License[] LicenseList;
	}

	/// <summary>
	/// Envelope class for the response to photos.licenses.getInfo.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.licenses.getInfo.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class LicensesResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("licenses", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Licenses Licenses;
	}

	///<summary>
	/// Represents the response to a call to flickr.test.login.
	/// 
	/// http://www.flickr.com/services/api/flickr.test.login.html
	/// </summary>
	public sealed class LoginTest
	{
		[XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ID;
		/// <summary>
		/// The user name is read from a child element, while ID comes from an attribute on the same
		/// element.
		/// </summary>
		[XmlElement("username", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string UserName;
	}

	///<summary>
	/// The envelope response for flickr.test.login.
	/// 
	/// http://www.flickr.com/services/api/flickr.test.login.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class LoginTestResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("user", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public LoginTest User;
	}

	///<summary>
	/// The response to a URL lookup of a group.
	/// 
	/// http://www.flickr.com/services/api/flickr.urls.lookupGroup.html
	/// </summary>
	[Serializable]
	public sealed class LookupGroup
	{
		[XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ID;
		/// <summary>
		/// GroupName is a nested element read into SimpleValue, as with LookupUser.
		/// </summary>
		[XmlElement("groupname", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public SimpleValue GroupName;
	}

	///<summary>
	/// The envelope response for flickr.urls.lookupGroup.
	/// 
	/// http://www.flickr.com/services/api/flickr.urls.lookupGroup.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class LookupGroupResponse : Dranefen.FlickrServices.ResponseBase
	{
		/// <summary>
		/// The element name is shared with GroupUrlResponse, so the caller's choice of envelope
		/// type decides how this element is read.
		/// </summary>
		[XmlElement("group", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public LookupGroup LookupGroup;
	}

	///<summary>
	/// Represents the returned entity to a call to flickr.urls.lookupUser.
	/// 
	/// http://www.flickr.com/services/api/flickr.urls.lookupUser.html
	/// </summary>
	[Serializable]
	public sealed class LookupUser
	{
		[XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ID;
		/// <summary>
		/// UserName is a nested element read into SimpleValue, not a plain string.
		/// </summary>
		[XmlElement("username", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public SimpleValue UserName;
	}

	///<summary>
	/// The flickr response for a call to flickr.urls.lookupUser.
	/// 
	/// http://www.flickr.com/services/api/flickr.urls.lookupUser.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class LookupUserResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("user", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public LookupUser LookupUser;
	}

	///<summary>
	/// Represents the details of a single Flickr group a given member is in.
	/// 
	/// http://www.flickr.com/services/api/flickr.people.getPublicGroups.html
	/// </summary>
	[Serializable]
	public sealed class MemberGroupDetails
	{
		/// <summary>
		/// These fields come from attributes on the group element. If an attribute is missing,
		/// the field is left at null or 0 with no error.
		/// </summary>
		[XmlAttribute("nsid", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string NSID;
		[XmlAttribute("name", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Name;
		[XmlAttribute("admin", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Admin;
		/// <summary>
		/// The attribute text must map onto a PrivacyLevel member, otherwise deserialization of the
		/// whole reply fails.
		/// </summary>
		[XmlAttribute("privacy", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PrivacyLevel Privacy;
		[XmlAttribute("photos", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Photos;
		[XmlAttribute("iconserver", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int IconServer;
	}

	///<summary>
	/// The envelope response for flickr.people.getPublicGroups. This is the response for the request
	/// for a list of Public groups a user is a member of.
	/// 
	/// http://www.flickr.com/services/api/flickr.people.getPublicGroups.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class MemberGroupsResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("groups", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public MemberGroups Groups;
	}

	///<summary>
	/// Represents a souped up list of Flickr methods.
	/// 
	/// http://www.flickr.com/services/api/reflection.getMethods.html
	/// </summary>
	[Serializable]
	public sealed class MethodsList
	{
		/// <summary>
		/// Each method name is read into a SimpleValue, and the array is null when the list is
		/// empty.
		/// </summary>
		[XmlElement("method", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public SimpleValue[] Methods;
	}
	
	///<summary>
	/// The list of Flickr methods
	/// 
	/// http://www.flickr.com/services/api/reflection.getMethods.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class MethodsListResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("methods", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public MethodsList Methods;
	}

	///<summary>
	/// Flickr core documentation recommends only returning a note ID. All of this class's information can be retrieved
	/// from other API methods, but since this is the recommanded behavior I've stuck to that.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.notes.add.html
	/// </summary>
	[Serializable]
	public sealed class NoteID
	{
		[XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ID;
	}
	
	///<summary>
	/// Represents the response for a call to flickr.photos.notes.add.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.notes.add.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class NoteIDResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("note", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public NoteID NoteID;
	}

	///<summary>
	/// Represents the response for two Flickr method's responses - flickr.photos.getUntagged and flickr.photos.getNotInSet. 
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getNotInSet.html
	/// http://www.flickr.com/services/api/flickr.photos.getUntagged.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class PageOfSimplePhotosResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("photos", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PageOfSimplePhotos Photos;
	}
	
	/// <summary>
	/// A value indicating flickr permissions for a given photo or photoset.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.geo.getPerms.html
	/// http://www.flickr.com/services/api/flickr.photos.geo.setPerms.html
	/// http://www.flickr.com/services/api/flickr.photosets.editPhotos.html
	/// http://www.flickr.com/services/api/flickr.photosets.editMeta.html
	/// </summary>
	[Serializable]
	public enum PermissionGroups
	{
		/// <summary>Relating to a 0 value</summary>
		[XmlEnum("0")]
		Nobody = 0,
		/// <summary>Relating to a 1 value</summary>
		[XmlEnum("1")]
		FriendsAndFamily = 1,
		/// <summary>Relating to a 2 value</summary>
		[XmlEnum("2")]
		Contacts = 2,
		/// <summary>Relating to a 3 value</summary>
		[XmlEnum("3")]
		Everybody = 3,
		/// <summary>Relating to a value that shouldn't be serialized</summary>
		[XmlIgnore]
		NotSpecified = 99
	}

	/// <summary>
	/// Represents the various flickr security levels.
	/// 
	/// http://www.flickr.com/services/api/flickr.auth.checkToken.html
	/// http://www.flickr.com/services/api/flickr.auth.getFrob.html
	/// http://www.flickr.com/services/api/flickr.test.login.html
	/// http://www.flickr.com/services/api/reflection.html
	/// </summary>
	[Serializable]
	public enum PermissionLevels
	{
		/// <summary>No access.</summary>
		[XmlEnum("none")]
		None = 0,
		/// <summary>Access to view the item in question.</summary>
		[XmlEnum("read")]
		Read = 1,
		/// <summary>Write access granted.</summary>
		[XmlEnum("write")]
		Write = 2,
		/// <summary>Full access granted.</summary>
		[XmlEnum("delete")]
		Delete = 3,
	}

	///<summary>
	/// Represents the response for calls to:
	/// 
	/// http://www.flickr.com/services/api/flickr.auth.checkToken.html
	/// http://www.flickr.com/services/api/flickr.auth.getFrob.html
	/// http://www.flickr.com/services/api/flickr.test.login.html
	/// http://www.flickr.com/services/api/reflection.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class PermissionsResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("perms", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Permissions Permissions;
	}

	///<summary>
	/// Represents the response for a call to flickr.people.findByEmail or flickr.people.findByUsername.
	/// 
	/// http://www.flickr.com/services/api/flickr.people.findByEmail.html
	/// http://www.flickr.com/services/api/flickr.people.findByUsername.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class PersonResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("person", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Person Person;
	}
	
	///<summary>
	/// This class represents the root return object for a request of comments on a photo.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.comments.getList.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class PhotoCommentsListResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("comments", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PhotoCommentsList Comments;
	}

	///<summary>
	/// The collection of comments returned by flickr.photos.comments.getList.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.comments.getList.html
	/// </summary>
	[Serializable]
	public sealed class PhotoCommentsList
	{
		[XmlAttribute("photo_id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string PhotoID;
		/// <summary>
		/// CommentsList is null when the photo has no comment elements. PhotoID comes from the
		/// attribute either way.
		/// </summary>
		[XmlElement("comment", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public CommentDetails[] CommentsList;
	}

	///<summary>
	/// The collection of photo counts returned by flickr.photos.getCounts.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getCounts.html
	/// </summary>
	[Serializable]
	public sealed class PhotoCounts
	{
		/// <summary>
		/// Counts is null when no photocount element is present.
		/// </summary>
		[XmlElement("photocount", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PhotoCount[] Counts;
	}

	///<summary>
	/// Represents the return object for a call to flickr.photos.getCounts.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getCounts.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class PhotoCountsResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("photocounts", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PhotoCounts PhotoCounts;
	}

	///<summary>
	/// Represents different settings for the editability of a photo.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getInfo.html
	/// </summary>
	[Serializable]
	public sealed class PhotoEditability
	{
		/// <summary>
		/// XmlSerializer reads bool attributes as xs:boolean, so "1", "0", "true" and "false" all
		/// parse. Any other text makes the whole reply fail to deserialize.
		/// </summary>
		[XmlAttribute("cancomment", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public bool CanComment;
		[XmlAttribute("canaddmeta", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public bool CanAddMeta;
	}

	///<summary>
	/// Represents the envelope for a response object from a call to flickr.photos.getFavorites.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getFavorites.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class PhotoFavoritesResponse : Dranefen.FlickrServices.ResponseBase
	{
		/// <summary>
		/// "photo" is shared with several other envelopes; the caller's type choice decides how it
		/// is read.
		/// </summary>
		[XmlElement("photo", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PhotoFavorites Favorites;
	}

	///<summary>
	/// Unlike other objects that hold tag info, this one also holds the ID of the 
	/// photo the tag information is associated with. An instnace of this object
	/// is populated when calls flickr.photos.getFullTags and flickr.photos.getTags
	/// are made.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getFullTags.html
	/// http://www.flickr.com/services/api/flickr.photos.getTags.html
	/// </summary>
	[Serializable]
	public sealed class PhotoFullTags
	{
		[XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ID;
		/// <summary>
		/// If the tags element is absent PhotoTags is null, and if it is present with no tag
		/// children PhotoTags.Tags is null.
		/// </summary>
		[XmlElement("tags", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public FullTags PhotoTags;
	}

	///<summary>
	/// A class used to hold tag information when a call to flickr.photos.getFullTags is made.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getFullTags.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class PhotoFullTagsResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("photo", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PhotoFullTags Photo;
	}

	///<summary>
	/// Represents the response for a call to flickr.photos.getLocation.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getLocation.html
	/// <rsp stat="ok"> 
	///    <photo id="#PHOTO-ID" secret="#SECRET" server="#SERVER">
	///     <location accuracy="#" context="#" latitude="#LATITIDE" longitude="#LONGITUDE">...</location> 
	/// 	</photo>
	/// </rsp>
	/// </summary>
	public sealed class PhotoLocation
	{
		[XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ID;
		/// <summary>
		/// Location is null when the reply has no location element.
		/// </summary>
		[XmlElement("location", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Location Location;
	}

	///<summary>
	/// The envelope response class for a call to flickr.photos.getLocation.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getLocation.html
	/// </summary>
	[XmlRoot("rsp", Namespace="", IsNullable = false)]
	[Serializable]
	public sealed class PhotoLocationResponse : Dranefen.FlickrServices.ResponseBase
	{
		[XmlElement("photo", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PhotoLocation Location;
	}
	
	///<summary>
	/// Represents a single user's note on a photo.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getInfo.html
	/// <note id="#NOTE-ID" author="#AUTHOR-NSID" authorname="#AUTHOR-NAME" x="79" y="90" w="260" h="50">#NOTE-TEXT</note> 
	/// </summary>
	[Serializable]
	public sealed class PhotoNote
	{
		[XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ID;
		[XmlAttribute("author", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Author;
		[XmlAttribute("authorname", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string AuthorName;
		/// <summary>
		/// x and y give the top-left corner of the note's box. With x=79, y=90, w=260 and h=50, the
		/// box spans 79 to 339 across and 90 to 140 down.
		/// </summary>
		[XmlAttribute("x", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int x;
		[XmlAttribute("y", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int y;
		/// <summary>
		/// w and h are the size of the box in the same units as x and y. Nothing here enforces that
		/// they are positive.
		/// </summary>
		[XmlAttribute("w", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int w;
		[XmlAttribute("h", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int h;
		/// <summary>
		/// The note's text is the element's inner text.
		/// </summary>
		[XmlText()]
		public string Note;
	}

	///<summary>
	/// A collection of PhotoNote instances.
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.getInfo.html
	/// </summary>
	[Serializable]
	public sealed class PhotoNotes
	{
		/// <summary>
		/// Notes is null when the photo carries no note elements.
		/// </summary>
		[XmlElement("note", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PhotoNote[] Notes;
	}

	///<summary>
	/// Represents the owner of a given photo. 
	/// 
	/// http://www.flickr.com/services/api/flickr.photos.search.html
	/// </summary>
	[Serializable]
	public sealed class PhotoOwner
	{
		/// <summary>
		/// All owner fields are attributes; any that is missing stays null.
		/// </summary>
		[XmlAttribute("nsid", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string NSID;
		[XmlAttribute("username", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string UserName;
		[XmlAttribute("realname", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RealName;
		[XmlAttribute("location", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Location;
	}
	#endregion

	#endregion
}
