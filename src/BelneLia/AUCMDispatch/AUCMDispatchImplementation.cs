using BelneLia.AUCMManager;
using BelneLia.AUCMManager.Forecast;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace BelneLia.AUCMDispatch
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("18DACF5A-5AD0-4E28-A0A6-FE20274D7F0D")]
    [ProgId("AUCMDispatch.ContractManager")]
    [ComSourceInterfaces(typeof(IForecastFunctionEvents))]
    public class ContractManager : IForecastFunctions
    {
        #region Data Members
        /// <summary>
        /// The Forecast calculations object
        /// </summary>
        private ForecastFunctions m_ForecastFunctions;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new instance of this class
        /// </summary>
        public ContractManager()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Creates the forecast functions for the given product version
        /// and registers for their messages
        /// </summary>
        /// <param name="ProductVersion">Product version</param>
        public void SetProductVersion(string ProductVersion)
        {
            // Must be called before Connect, CalculateForecasts or CheckLimits, otherwise
            // m_ForecastFunctions is null and those calls throw. Each call replaces the previous
            // instance.
            m_ForecastFunctions = new ForecastFunctions(ProductVersion);
            // Subscribes only on the instance just created, so Log events come from the latest
            // product version's functions.
            Register();
        }

        /// <summary>
        /// Connects the forecast functions
        /// </summary>
        public void Connect()
        {
            // Throws NullReferenceException if SetProductVersion has not run yet.
            m_ForecastFunctions.Connect();
        }

        /// <summary>
        /// This method calculates the forecast totals for the contracts
        /// </summary>
        /// <returns> The XML result  </returns>       
        public string CalculateForecasts()
        {
            return m_ForecastFunctions.CalculateForecasts();
        }

        /// <summary>
        /// This methods retrieves the forecast results from the last calculation and
        /// returns them as a collection of contract limits
        /// </summary>
        /// <returns>ContractLimitCollection</returns>
        public ContractLimitCollection CheckLimits()
        {
            // Call the forecast functions
            string sXML = m_ForecastFunctions.CheckLimits();

            // Convert the result
            StringReader sr = new StringReader(sXML);
            // An empty ForecastResult table yields an empty collection, not null.
            ContractLimitCollection oLimits = new ContractLimitCollection();
            ForecastResults results = new ForecastResults();
            // The XML is loaded into the typed ForecastResults DataSet, so it must match that
            // schema for the ForecastResult rows to be filled.
            results.ReadXml(sr);
            foreach (ForecastResults.ForecastResultRow r in results.ForecastResult.Rows)
            {
                ContractLimit oLimit = new ContractLimit();
                oLimit.ContractID = r.ID;
                oLimit.Legend = r.Legend;
                oLimit.StartTime = r.StartTime;
                oLimit.EndTime = r.EndTime;
                oLimit.Difference = r.Difference;
                oLimit.Status = r.Status;
                oLimit.Description = r.StatusDescription;
                oLimit.Limit = r.Limit;
                // WarningType is derived from the same Status string that is stored as text, so
                // the two always agree within one row.
                oLimit.WarningType = GetLimitTypeFromString(r.Status);
                oLimits.Add(oLimit);
            }
            return oLimits;
        }

        /// <summary>
        /// Message event for Forecasting
        /// </summary>
        public event LogEventDelegate Log;

        /// <summary>
        /// Subscribes to the messages of the forecast functions
        /// </summary>
        [ComVisible(false)]
        private void Register()
        {
            // The handler forwards each message to the COM Log event.
            m_ForecastFunctions.Message += new MessageHandler(m_ForecastFunctions_Message);
        }

        /// <summary>
        /// Translates a string to the appropriate ContractLimit.eLimitType
        /// </summary>
        /// <param name="sLimit">Limit string</param>
        /// <returns>ContractLimit.eLimitType</returns>
        [ComVisible(false)]
        private ContractLimit.eLimitType GetLimitTypeFromString(string sLimit)
        {
            // Unknown or null status strings fall through the switch and keep this default.
            // "Something_Else" therefore reports GreaterThanContractMaximum.
            ContractLimit.eLimitType eType = ContractLimit.eLimitType.GreaterThanContractMaximum;
            // These case labels must match the Status strings in the results exactly, including
            // case and underscores.
            switch (sLimit)
            {
                case "Less_Than_Take_Or_Pay":
                    eType = ContractLimit.eLimitType.LessThanTakeOrPay;
                    break;
                case "Greater_Than_Take_Or_Pay":
                    eType = ContractLimit.eLimitType.GreaterThanTakeOrPay;
                    break;
                case "Greater_Than_Contract_Maximum":
                    eType = ContractLimit.eLimitType.GreaterThanContractMaximum;
                    break;
            }
            return eType;
        }

        private void m_ForecastFunctions_Message(object sender, MessageEventArgs e)
        {
            // Copying to a local means a client unsubscribing between the null check and the call
            // cannot cause a null invocation.
            LogEventDelegate handler = this.Log;
            if (handler != null)
                handler(e.Message, e.Severity.ToString());
        }

        #endregion
    }

    #region COM Class ContractLimitCollection
    //------------------------------------------------------
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("9BACC5EA-121A-4ECF-9E09-3F7E6F0358A9")]
    public class ContractLimitCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Returns the zero-based index at which the limit was stored.
        /// </summary>
        public int Add(ContractLimit oCL)
        {
            return (this.List.Add(oCL));
        }
        public ContractLimit this[int index]
        {
            get
            {
                // The cast holds because Add and the setter only accept ContractLimit.
                return ((ContractLimit)this.List[index]);
            }
            set
            {
                this.List[index] = value;
            }
        }
    }
    #endregion COM Class ContractLimitCollection

    #region COM Class ContractLimit
    //------------------------------------------------------
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("C8970947-9DD6-4EA2-BCE1-414778509DDE")]
    public class ContractLimit
    {
        /// <summary>
        /// COM clients see these numeric values, so existing numbers must not be renumbered or
        /// reused.
        /// </summary>
        public enum eLimitType
        {
            LessThanTakeOrPay = 0,
            GreaterThanTakeOrPay = 1,
            GreaterThanContractMaximum = 2
        }

        #region Data Members
        private string m_sID;
        private string m_sLegend;
        private DateTime m_StartTime;
        private DateTime m_EndTime;
        /// <summary>
        /// Set from Status by ContractManager rather than computed here, so a client setting Status
        /// alone leaves this unchanged.
        /// </summary>
        private eLimitType m_eWarningType;
        private string m_sStatus;
        private Double m_dbLimit;
        private Double m_dbDifference;
        private string m_StatusDescription;
        #endregion

        #region Properties
        /// <summary>
        /// Contract ID
        /// </summary>
        public string ContractID
        {
            get { return m_sID; }
            set { m_sID = value; }
        }

        /// <summary>
        /// Legend
        /// </summary>
        public string Legend
        {
            get { return m_sLegend; }
            set { m_sLegend = value; }
        }

        /// <summary>
        /// Start Time
        /// </summary>
        public DateTime StartTime
        {
            get { return m_StartTime; }
            set { m_StartTime = value; }
        }

        /// <summary>
        /// End Time
        /// </summary>
        public DateTime EndTime
        {
            get { return m_EndTime; }
            set { m_EndTime = value; }
        }

        /// <summary>
        /// Value of limit that was exceeded
        /// </summary>
        public Double Limit
        {
            get { return m_dbLimit; }
            set { m_dbLimit = value; }
        }

        /// <summary>
        /// Difference between limit and contract
        /// </summary>
        public Double Difference
        {
            get { return m_dbDifference; }
            set { m_dbDifference = value; }
        }

        /// <summary>
        /// Limit Exceeded flag
        /// </summary>
        public string Status
        {
            get { return m_sStatus; }
            set { m_sStatus = value; }
        }

        /// <summary>
        /// Description string of limit that was exceeded
        /// </summary>
        public string Description
        {
            get { return m_StatusDescription; }
            set { m_StatusDescription = value; }
        }

        /// <summary>
        /// Type of limit that was exceeded
        /// </summary>
        public eLimitType WarningType
        {
            get { return m_eWarningType; }
            set { m_eWarningType = value; }
        }
        #endregion
    }
    #endregion COM Class ContractLimit
}
