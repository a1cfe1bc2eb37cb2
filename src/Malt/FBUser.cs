using Obderex;
using System.Collections;
using System.Collections.Generic;

namespace Malt
{
	/// <summary>
	///  Class representing Malt's FBUser object.
	/// </summary>
	/// @ingroup DotNet
	public class FBUser : HashtableObject
	{
		/// <summary>
		///  Const representing GENDER_MALE value.
		/// </summary>
		public const string GENDER_MALE = "male";
		/// <summary>
		///  Const representing GENDER_FEMALE value.
		/// </summary>
		public const string GENDER_FEMALE = "female";

		/// <summary>Instance data</summary>
		public string first_name;
		/// <summary>Instance data</summary>
		public string gender;
		/// <summary>Instance data</summary>
		public string last_name;
		/// <summary>Instance data</summary>
		public string name;
		/// <summary>Instance data</summary>
		public FacebookUserPicture picture;

		/// <summary>
		///  Used to get the raw input object if you need access to non-wrapped properties.
		/// </summary>
		public object theRawInputObject;

		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The hashtable or json representation of the FBUser.</param>
		public FBUser(object properties) : base(properties)
		{
			first_name = GetString("first_name");
			gender = GetString("gender");
			last_name = GetString("last_name");
			name = GetString("name");
			// Facebook sends the picture as a nested structure; FacebookUserPicture unwraps its
			// data member before reading it.
			picture = GetHashtableObject<FacebookUserPicture>("picture");
		}
	}

	/// <summary>
	///  Class representing Facebook's user object.
	/// </summary>
	public class FacebookUser : FBUser
	{
		/// <summary>Instance data</summary>
		public string username;
		/// <summary>Instance data</summary>
		public string IDFacebook;

		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The hashtable or json representation of the FacebookUser.</param>
		public FacebookUser(object properties) : base(properties)
		{
			// Facebook's "id" key is stored as IDFacebook.
			IDFacebook = GetString("id");
			// The username is the first name plus the second half of the ID. For example, "Ann"
			// with id "123456" gives "Ann456", and id "12345" gives "Ann345".
			username = this.first_name + this.IDFacebook.Substring(this.IDFacebook.Length / 2); //Appened agnostic Facebook ID to the end
		}
	}

	/// <summary>
	///  Class representing Facebook's invitable user object.
	/// </summary>
	public class FacebookUserInvitable : FBUser
	{
		/// <summary>Instance data</summary>
		public string requestid;
		
		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The hashtable or json representation of the FacebookUserInvitable.</param>
		public FacebookUserInvitable(object properties) : base(properties)
		{
			// For invitable users the same "id" key is kept as a request id.
			requestid = GetString("id");
		}
	}

	/// <summary>
	/// Class representing Facebook's user picture object.
	/// </summary>
	public class FacebookUserPicture : HashtableObject
	{
		/// <summary>Instance data</summary>
		public string url;
		/// <summary>Instance data</summary>
		public bool is_silhouette;
		
		// In the API, data is a JSON structure { height, width, url, is_silhouette }
		// and we do not cache height and width. This means FB will accept them but Malt Server will not
		// We just reduce it to just url and is_silhouette in order to match Malt's API requirements

		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The raw JSON representation of the user picture.</param>
		public FacebookUserPicture(object properties) : base(properties)
		{
			// Facebook nests url and is_silhouette under a data member. When that member is
			// present, the inner table replaces the properties, so the getters below read it
			// directly.
			if (this.properties.ContainsKey("data"))
			{
#pragma warning disable 0665
				// The nested data may be a Hashtable or a Dictionary<string, object>. Either way,
				// the result is a Hashtable.
				if (this.properties["data"] is Hashtable)
				{
					this.properties = this.properties["data"] as Hashtable;
				}
				else
				{
					this.properties = new Hashtable(this.properties["data"] as Dictionary<string, object>);
				}
#pragma warning restore 0665
			}
				
			// Without a data member, these read the top-level properties.
			this.url = GetString("url");
			this.is_silhouette = GetBool("is_silhouette");
		}
	}
}
