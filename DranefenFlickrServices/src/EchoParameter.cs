namespace Dranefen.FlickrServices
{
    /// <summary>
    ///     Structure used for Echo-Parameters.
    /// </summary>
    public sealed class EchoParameter
    {
        /// <summary>
        ///     Name of the Parameter.
        /// </summary>
        public string Parameter;
        /// <summary>
        ///     Value of the Parameter.
        /// </summary>
        public string Value;

        /// <summary>
        ///     Structure used for Echo-Parameters.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        public EchoParameter( string parameter, string value )
        {
            // Both values are stored as given, including nulls.
            Parameter = parameter;
            Value = value;
        }
    }
}
