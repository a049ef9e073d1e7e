using System;

namespace BelneLia.AUCMManager
{
    /// <summary>
    /// Arguments of a message of the forecast functions.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        /// <summary>
        /// Severity of a message
        /// </summary>
        public enum eSeverity
        {
            Information,
            Warning,
            Error
        }

        #region Data Members
        private string m_sMessage;
        private eSeverity m_eSeverity;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new message
        /// </summary>
        /// <param name="sMessage">Message string</param>
        /// <param name="eSeverity">Severity of the message</param>
        public MessageEventArgs(string sMessage, eSeverity eSeverity)
        {
            m_sMessage = sMessage;
            m_eSeverity = eSeverity;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Message string
        /// </summary>
        public string Message
        {
            get { return m_sMessage; }
        }

        /// <summary>
        /// Severity of the message
        /// </summary>
        public eSeverity Severity
        {
            get { return m_eSeverity; }
        }
        #endregion
    }
}
