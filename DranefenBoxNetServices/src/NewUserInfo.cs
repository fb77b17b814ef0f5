namespace Dranefen.BoxNetServices
{
    /// <summary>
    /// Represents information about a newly created user.
    /// </summary>
    public class NewUserInfo
    {
        /// <summary>
        /// <see cref="NewUserInfo"/> constructor.
        /// </summary>
        /// <param name="authToken">Newly created user's authentication token.</param>
        /// <param name="user">Newly created user.</param>
        public NewUserInfo(string authToken, SoapUser user)
        {
            // Both values are set only here. The private setters keep the instance unchanged after
            // construction, and null values are stored as given.
            this.AuthToken = authToken;
            this.User = user;
        }

        /// <summary>
        /// Newly created user's authentication token.
        /// </summary>
        public string AuthToken
        {
            get
            {
                return this.authToken;
            }
            private set
            {
                this.authToken = value;
            }
        }
        private string authToken;
        
        /// <summary>
        /// Newly created user.
        /// </summary>
        public SoapUser User
        {
            get
            {
                return this.user;
            }
            private set
            {
                this.user = value;
            }
        }
        private SoapUser user;
    }
}
