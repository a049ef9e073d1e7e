using System;
using System.Runtime.InteropServices;

namespace BelneLia.AUCMDispatch
{
    /// <summary>
    /// This is the Interface to contract limit functions
    /// </summary>
    [Guid("2F563561-9483-4243-AEB3-AAACEFE57563")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IForecastFunctions
    {
        /// <summary>
        /// Creates the forecast functions for the given product version
        /// </summary>
        /// <param name="ProductVersion">Product version</param>
        void SetProductVersion(string ProductVersion);

        /// <summary>
        /// This method calculates the forecast totals for the contracts
        /// </summary>
        /// <returns> The XML result  </returns>	
        string CalculateForecasts();

        /// <summary>
        /// Connects the forecast functions
        /// </summary>
        void Connect();

        /// <summary>
        /// This methods retrieves the forecast results from the last calculation and
        /// returns them as a collection of contract limits
        /// </summary>
        /// <returns>ContractLimitCollection</returns>
        ContractLimitCollection CheckLimits();
    }
}
