using System;
using System.Runtime.InteropServices;

namespace BelneLia.AUCMDispatch
{
    /// <summary>
    /// Delegate for the logging event.
    /// </summary>
    /// <param name="Message">Message string from event.</param>
    /// <param name="Severity">Severity string from event.</param>
    [ComVisible(false)]
    public delegate void LogEventDelegate(string Message, string Severity);
}
