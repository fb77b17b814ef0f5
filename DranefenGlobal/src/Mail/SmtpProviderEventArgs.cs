/*
 * Event data that carries one SmtpProvider, which is set once in the constructor and exposed
 * read-only.
 */
using System;
using Dranefen.General.Mail;

namespace Dranefen.Global.Mail
{
    public class SmtpProviderEventArgs : EventArgs
    {
        #region Private members
        private SmtpProvider provider;
        #endregion

        #region Construction / Destruction
        public SmtpProviderEventArgs(SmtpProvider provider)
        {
            // The argument is stored as given, with no null check.
            this.provider = provider;
        }
        #endregion
        
        #region Public properties
        public SmtpProvider Provider
        {
            get
            {
                return this.provider;
            }
        }
        #endregion
    }
}
