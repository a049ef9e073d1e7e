using System;
using Microsoft.Data.Sqlite;

namespace BelneLia.AUCMManager.Forecast
{
    /// <summary>
    /// Calculates the forecast totals of the contracts in the contract database and
    /// checks them against the contract limits
    /// </summary>
    public class ForecastFunctions
    {
        #region Data Members
        /// <summary>
        /// Product version the functions were created for
        /// </summary>
        private string m_sProductVersion;
        /// <summary>
        /// Connection to the contract database
        /// </summary>
        private SqliteConnection m_oConnection;
        /// <summary>
        /// Results of the last calculation
        /// </summary>
        private ForecastResults m_oLastResults = new ForecastResults();
        #endregion

        #region Constructor
        /// <summary>
        /// Creates the forecast functions for the given product version
        /// </summary>
        /// <param name="ProductVersion">Product version</param>
        public ForecastFunctions(string ProductVersion)
        {
            m_sProductVersion = ProductVersion;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Raised for each message of the forecast functions
        /// </summary>
        public event MessageHandler Message;

        /// <summary>
        /// Connects to the contract database named by the environment variable AUCM_CONNECTION
        /// </summary>
        public void Connect()
        {
            string sConnection = Environment.GetEnvironmentVariable("AUCM_CONNECTION");
            if (string.IsNullOrEmpty(sConnection))
            {
                string sError = "The environment variable AUCM_CONNECTION is not set.";
                OnMessage(sError, MessageEventArgs.eSeverity.Error);
                throw new InvalidOperationException(sError);
            }
            m_oConnection = new SqliteConnection(sConnection);
            m_oConnection.Open();
            OnMessage($"Product version {m_sProductVersion} connected to the contract database {m_oConnection.DataSource}.",
                MessageEventArgs.eSeverity.Information);
        }

        /// <summary>
        /// This method calculates the forecast totals for the contracts
        /// </summary>
        /// <returns> The XML result  </returns>
        public string CalculateForecasts()
        {
            ForecastResults oResults = new ForecastResults();
            SqliteCommand oCommand = m_oConnection.CreateCommand();
            oCommand.CommandText =
                "SELECT c.ID, c.Legend, c.StartTime, c.EndTime, c.TakeOrPay, c.Maximum, COALESCE(SUM(f.Amount), 0) " +
                "FROM Contract c LEFT JOIN Forecast f " +
                "ON f.ContractID = c.ID AND f.Time >= c.StartTime AND f.Time < c.EndTime " +
                "GROUP BY c.ID ORDER BY c.ID";
            using (SqliteDataReader oReader = oCommand.ExecuteReader())
            {
                while (oReader.Read())
                {
                    ForecastResults.ForecastResultRow oRow = oResults.ForecastResult.NewForecastResultRow();
                    oRow.ID = oReader.GetString(0);
                    oRow.Legend = oReader.GetString(1);
                    oRow.StartTime = oReader.GetDateTime(2);
                    oRow.EndTime = oReader.GetDateTime(3);
                    oRow.Total = oReader.GetDouble(6);
                    double dbTakeOrPay = oReader.GetDouble(4);
                    double dbMaximum = oReader.GetDouble(5);
                    if (oRow.Total < dbTakeOrPay)
                    {
                        oRow.Status = "Less_Than_Take_Or_Pay";
                        oRow.Limit = dbTakeOrPay;
                        oRow.StatusDescription = "The forecast total is less than the take-or-pay quantity.";
                    }
                    else if (oRow.Total > dbMaximum)
                    {
                        oRow.Status = "Greater_Than_Contract_Maximum";
                        oRow.Limit = dbMaximum;
                        oRow.StatusDescription = "The forecast total is greater than the contract maximum.";
                    }
                    else
                    {
                        oRow.Status = "Greater_Than_Take_Or_Pay";
                        oRow.Limit = dbTakeOrPay;
                        oRow.StatusDescription = "The forecast total is within the contract limits.";
                    }
                    oRow.Difference = oRow.Total - oRow.Limit;
                    if (oRow.Status != "Greater_Than_Take_Or_Pay")
                        OnMessage($"Contract {oRow.ID}: {oRow.StatusDescription} Total {oRow.Total}, limit {oRow.Limit}.",
                            MessageEventArgs.eSeverity.Warning);
                    oResults.ForecastResult.Rows.Add(oRow);
                }
            }
            m_oLastResults = oResults;
            OnMessage($"{oResults.ForecastResult.Rows.Count} contracts calculated.", MessageEventArgs.eSeverity.Information);
            return oResults.GetXml();
        }

        /// <summary>
        /// Returns the results of the last calculation
        /// </summary>
        /// <returns>The XML of the last ForecastResults</returns>
        public string CheckLimits()
        {
            return m_oLastResults.GetXml();
        }

        /// <summary>
        /// Raises the Message event
        /// </summary>
        /// <param name="sMessage">Message string</param>
        /// <param name="eSeverity">Severity of the message</param>
        private void OnMessage(string sMessage, MessageEventArgs.eSeverity eSeverity)
        {
            MessageHandler handler = this.Message;
            if (handler != null)
                handler(this, new MessageEventArgs(sMessage, eSeverity));
        }
        #endregion
    }
}
