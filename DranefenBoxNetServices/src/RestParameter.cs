namespace Dranefen.BoxNetServices
{
    /// <summary>
    /// Represents REST parameter for request.
    /// </summary>
    public class RestParameter
    {
        /// <summary>
        /// <see cref="RestParameter"/> constructor
        /// </summary>
        /// <param name="name">Parameter name.</param>
        /// <param name="value">Parameter value.</param>
        public RestParameter(string name, string value)
        {
            // Name and value are fixed at construction. The uploader writes them into the
            // multipart body exactly as given.
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// Parameter name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            private set
            {
                this.name = value;
            }
        }
        private string name;
        /// <summary>
        /// Parameter value.
        /// </summary>
        public string Value
        {
            get
            {
                return this.value;
            }
            private set
            {
                this.value = value;
            }
        }
        private string value;
    }

}
