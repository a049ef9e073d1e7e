using System;
using System.Runtime.InteropServices;


namespace BelneLia.AUCMDispatch
{
    /// <summary>
    /// This is the Event Interface of Forecasting.
    /// Object browser will enumerate the default events for Forecasting's 
    /// .NET language bindings
    /// </summary>
    [Guid("6FD9EE26-91C2-4408-9A4C-594C0408A564")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IForecastFunctionEvents
    {
        #region Events
        /// <summary>
        /// General log message
        /// </summary>
        /// <param name="Message">Message string</param>
        /// <param name="Severity">Severity string</param>
        void Log(string Message, string Severity);
        #endregion
    }
}
