/*
 * Runs a ContractManager the way a client would: it subscribes to Log, sets the product version,
 * connects, and calculates forecasts. It then prints each log message, the returned XML and every
 * limit.
 */
using System;
using BelneLia.AUCMDispatch;

namespace BelneLia.AUCMDispatch.Example
{
    /// <summary>
    /// Does what a COM client of AUCMDispatch.ContractManager does.
    /// </summary>
    internal class Program
    {
        private static void Main()
        {
            ContractManager oManager = new ContractManager();
            // Subscribed before Connect so that the connection message, which names the product
            // version, is printed too.
            oManager.Log += (sMessage, sSeverity) => Console.WriteLine($"[{sSeverity}] {sMessage}");
            oManager.SetProductVersion("38.0");
            oManager.Connect();
            Console.WriteLine(oManager.CalculateForecasts());
            foreach (ContractLimit oLimit in oManager.CheckLimits())
                Console.WriteLine($"{oLimit.ContractID}, {oLimit.Legend}, {oLimit.StartTime}, {oLimit.EndTime}, {oLimit.WarningType}, " +
                    $"{oLimit.Status}, {oLimit.Limit}, {oLimit.Difference}, {oLimit.Description}");
        }
    }
}
