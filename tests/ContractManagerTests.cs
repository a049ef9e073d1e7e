/*
 * Tests ContractManager against a fresh SQLite file per test. The constructor builds the schema
 * from Contracts.sql plus sample rows, points AUCM_CONNECTION at the file, collects Log messages
 * and sets the product version. Dispose deletes the file, and xUnit creates a new instance for
 * every test, so no database or log is shared. The tests cover totals, limit bands and their
 * bounds, the order of logged severities, and behaviour before calculation and without a
 * connection string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BelneLia.AUCMDispatch;
using Microsoft.Data.Sqlite;
using Xunit;

namespace BelneLia.AUCMDispatch.Tests
{
    /// <summary>
    /// Drives ContractManager as a COM client does, on a temporary contract database.
    /// </summary>
    public class ContractManagerTests : IDisposable
    {
        #region Data Members
        /// <summary>
        /// A: below take-or-pay; B: equal to take-or-pay, with rows at and outside the period's ends;
        /// C: above the maximum; D: equal to the maximum; E: no forecast rows.
        /// </summary>
        private const string sData =
            "INSERT INTO Contract VALUES ('A', 'Gas A', '2026-01-01 00:00:00', '2027-01-01 00:00:00', 100, 500), " +
            "('B', 'Gas B', '2026-01-01 00:00:00', '2027-01-01 00:00:00', 100, 500), " +
            "('C', 'Gas C', '2026-01-01 00:00:00', '2027-01-01 00:00:00', 100, 500), " +
            "('D', 'Gas D', '2026-01-01 00:00:00', '2027-01-01 00:00:00', 100, 500), " +
            "('E', 'Gas E', '2026-01-01 00:00:00', '2027-01-01 00:00:00', 100, 500); " +
            "INSERT INTO Forecast VALUES ('A', '2026-02-01 00:00:00', 30), ('A', '2026-03-01 00:00:00', 10), " +
            "('B', '2026-01-01 00:00:00', 60), ('B', '2026-12-31 23:00:00', 40), " +
            "('B', '2025-12-31 23:00:00', 1000), ('B', '2027-01-01 00:00:00', 1000), " +
            "('C', '2026-05-01 00:00:00', 700), ('D', '2026-05-01 00:00:00', 500);";

        /// <summary>
        /// A GUID name keeps each test's database file separate.
        /// </summary>
        private string m_sDatabase = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        /// <summary>
        /// Each entry is "severity|message"; tests split on the bar.
        /// </summary>
        private List<string> m_oLog = new List<string>();
        private ContractManager m_oManager = new ContractManager();
        #endregion

        #region Setup
        public ContractManagerTests()
        {
            using (SqliteConnection oConnection = new SqliteConnection("Data Source=" + m_sDatabase))
            {
                oConnection.Open();
                SqliteCommand oCommand = oConnection.CreateCommand();
                // Contracts.sql must sit in the output directory; its statements run ahead of the
                // inserts in one command.
                oCommand.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Contracts.sql")) + sData;
                oCommand.ExecuteNonQuery();
            }
            // Process-wide setting, read again by every Connect.
            Environment.SetEnvironmentVariable("AUCM_CONNECTION", "Data Source=" + m_sDatabase);
            m_oManager.Log += (sMessage, sSeverity) => m_oLog.Add(sSeverity + "|" + sMessage);
            m_oManager.SetProductVersion("38.0");
        }

        public void Dispose()
        {
            File.Delete(m_sDatabase);
        }

        /// <summary>
        /// Connect must come first, and CheckLimits reads what CalculateForecasts produced.
        /// </summary>
        private ContractLimitCollection CalculateAndCheck()
        {
            m_oManager.Connect();
            m_oManager.CalculateForecasts();
            return m_oManager.CheckLimits();
        }

        private static string Describe(ContractLimit oLimit)
        {
            return $"{oLimit.ContractID} {oLimit.WarningType} {oLimit.Status} {oLimit.Limit} {oLimit.Difference}";
        }
        #endregion

        #region Tests
        [Fact]
        public void CalculateForecasts_ReturnsEachContractsTotal()
        {
            m_oManager.Connect();
            XDocument oXml = XDocument.Parse(m_oManager.CalculateForecasts());
            // A is 30+10=40; B is 60+40=100 with its out-of-period rows dropped; C is 700, D is
            // 500, and E has no rows and sums to 0.
            Assert.Equal(new[] { "A 40", "B 100", "C 700", "D 500", "E 0" },
                oXml.Root.Elements("ForecastResult").Select(e => e.Element("ID").Value + " " + e.Element("Total").Value));
        }

        [Fact]
        public void CheckLimits_GivesEachContractsLimit()
        {
            // Differences are total minus limit: A 40-100=-60, C 700-500=200, E 0-100=-100.
            ContractLimitCollection oLimits = CalculateAndCheck();
            Assert.Equal(5, oLimits.Count);
            Assert.Equal("A LessThanTakeOrPay Less_Than_Take_Or_Pay 100 -60", Describe(oLimits[0]));
            Assert.Equal("C GreaterThanContractMaximum Greater_Than_Contract_Maximum 500 200", Describe(oLimits[2]));
            Assert.Equal("E LessThanTakeOrPay Less_Than_Take_Or_Pay 100 -100", Describe(oLimits[4]));
            Assert.Equal("Gas A", oLimits[0].Legend);
            Assert.Equal(new DateTime(2026, 1, 1), oLimits[0].StartTime);
            Assert.Equal(new DateTime(2027, 1, 1), oLimits[0].EndTime);
        }

        [Fact]
        public void Log_ForwardsTheMessagesWithTheirSeverity()
        {
            CalculateAndCheck();
            // Connect logs one Information entry, A, C and E each raise a Warning, B and D stay in
            // the middle band, and the closing count is Information.
            Assert.Equal(new[] { "Information", "Warning", "Warning", "Warning", "Information" },
                m_oLog.Select(s => s.Split('|')[0]));
            Assert.Contains("38.0", m_oLog[0]);
            Assert.Contains(m_sDatabase, m_oLog[0]);
        }

        [Fact]
        public void CalculateForecasts_CountsOnlyThePeriod_AndKeepsEqualTotalsInTheMiddleBand()
        {
            // B's rows at 2025-12-31 23:00 and 2027-01-01 fall outside the start-inclusive,
            // end-exclusive period, leaving 100. That is not below take-or-pay, so the difference
            // is 0.
            ContractLimitCollection oLimits = CalculateAndCheck();
            // B's rows before StartTime and at EndTime are left out: its total equals take-or-pay.
            Assert.Equal("B GreaterThanTakeOrPay Greater_Than_Take_Or_Pay 100 0", Describe(oLimits[1]));
            // D's total equals the maximum.
            Assert.Equal("D GreaterThanTakeOrPay Greater_Than_Take_Or_Pay 100 400", Describe(oLimits[3]));
        }

        [Fact]
        public void CheckLimitsBeforeCalculation_IsEmpty_AndConnectWithoutConnection_LogsErrorAndThrows()
        {
            // With no calculation done, the results are empty.
            Assert.Empty(m_oManager.CheckLimits());
            Environment.SetEnvironmentVariable("AUCM_CONNECTION", null);
            Assert.Throws<InvalidOperationException>(() => m_oManager.Connect());
            // Connect fails before logging anything else, so the only entry is the Error.
            Assert.StartsWith("Error|", Assert.Single(m_oLog));
        }
        #endregion
    }
}
