/*
 * Pairs a call ID with the time the call was made; both are fixed by the constructor and are
 * read-only afterwards.
 */
using System;

namespace Dranefen.FlickrServices
{
    [System.Serializable()]
    public sealed class CallDetails
    {
        private String m_CallID;
        /// <summary>
        /// The MinValue initializer is always overwritten by the constructor.
        /// </summary>
        private DateTime m_DateCalled = DateTime.MinValue;

        public CallDetails( String callID, DateTime dateCalled )
        {
            m_CallID = callID;
            m_DateCalled = dateCalled;
        }

        public DateTime DateCalled
        {
            get { return m_DateCalled; }
        }

        public String CallID
        {
            get { return m_CallID; }
        }
    } ;
}
