namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Reads the permissions attribute of the account tree: one letter per permission
	/// (d download, e delete, n rename, s share, u upload, v view); other letters are ignored.
	/// </summary>
	public static class BoxNetPermissionsParser
	{
		/// <summary>
		/// Turns the attribute text into <see cref="BoxNetPermissions"/> flags; null or empty
		/// gives <see cref="BoxNetPermissions.None"/>.
		/// </summary>
		/// <param name="rawPermissions">The attribute text.</param>
		public static BoxNetPermissions Parse(string rawPermissions)
		{
			BoxNetPermissions result = BoxNetPermissions.None;
			if (string.IsNullOrEmpty(rawPermissions))
				return result;

			foreach (char c in rawPermissions)
			{
				switch (char.ToLowerInvariant(c))
				{
					case 'd':
						result |= BoxNetPermissions.Download;
						break;
					case 'e':
						result |= BoxNetPermissions.Delete;
						break;
					case 'n':
						result |= BoxNetPermissions.Rename;
						break;
					case 's':
						result |= BoxNetPermissions.Share;
						break;
					case 'u':
						result |= BoxNetPermissions.Upload;
						break;
					case 'v':
						result |= BoxNetPermissions.View;
						break;
				}
			}
			return result;
		}
	}
}
