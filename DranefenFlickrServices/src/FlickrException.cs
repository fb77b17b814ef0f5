#region  Using

using System;

#endregion

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// Implements an Flickr Error Exception.
    /// </summary>
    [Serializable()]
    public sealed class FlickrException : Exception 
    {
        /// <summary>
        /// Error text set by the constructor; the base Exception message is never set, so Message
        /// below is the only place it appears.
        /// </summary>
        private string _strError            = string.Empty;
        private int _intCode                = 0;
        
        /// <summary>
        /// Explicit constructor.
        /// </summary>
		/// <param name="code">The code of the exception.</param>
		/// <param name="error">The error of the exception.</param>
		public FlickrException(int code, string error)
        {
            //initialization
            this._strError = error;
            this._intCode = code;
        }

        /// <summary>
        /// Constructor from the error of a failed reply.
        /// </summary>
        /// <param name="error">The error element of the reply.</param>
        public FlickrException(ResponseError error) : this(error.Code, error.Message)
        {
        }

        /// <summary>
        /// Gets a error.
        /// </summary>
		/// <returns>The error.</returns>
		public string Error
		{
			get
			{
				return this._strError;
			}
		}

        /// <summary>
        /// Gets the code.
        /// </summary>
		/// <returns>The code.</returns>
		public int Code
		{
			get
			{
				return this._intCode;
			}
		}

		/// <summary>
		/// Gets the message.
		/// </summary>
		/// <returns>The message.</returns>
		public override string Message
		{
			get
			{
                // Builds the text as error, then " - strError #", then the code, e.g. code 301
                // with "Photo link request timeout." gives "Photo link request timeout. - strError
                // #301.".
                return this._strError + " - strError #" + this._intCode.ToString() + ".";
			}
		}
	}
}
