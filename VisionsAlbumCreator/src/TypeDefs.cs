/*
 * Declares a delegate that returns one photos page for a page size, page number and extra
 * arguments.
 */
using Dranefen.FlickrServices;

#region Delegates

public delegate IPhotosPage CallTarget(long perPage, long pageNumber, params object[] parameters);


#endregion
