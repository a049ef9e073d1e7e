/*
 * Holds forecast results as a typed DataSet with one table named ForecastResult, whose nine
 * columns are reached through the typed properties of ForecastResultRow. The table overrides
 * GetRowType and NewRowFromBuilder so that DataTable.NewRow builds ForecastResultRow objects,
 * which is what lets NewForecastResultRow cast its result. Because the set is named
 * ForecastResults and the table ForecastResult, GetXml writes a ForecastResults root with one
 * ForecastResult element per row, with child elements named after the columns.
 */
using System;
using System.Data;

namespace BelneLia.AUCMManager.Forecast
{
    /// <summary>
    /// Typed DataSet of the forecast totals of the contracts and their limits
    /// </summary>
    public class ForecastResults : DataSet
    {
        #region Data Members
        /// <summary>
        /// Assigned once in the constructor; the ForecastResult property always hands out this same
        /// table.
        /// </summary>
        private ForecastResultDataTable m_tableForecastResult;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new, empty result set
        /// </summary>
        public ForecastResults()
        {
            DataSetName = "ForecastResults";
            m_tableForecastResult = new ForecastResultDataTable();
            // The table must be in Tables for GetXml to write its rows.
            Tables.Add(m_tableForecastResult);
        }
        #endregion

        #region Properties
        /// <summary>
        /// One row a contract
        /// </summary>
        public ForecastResultDataTable ForecastResult
        {
            get { return m_tableForecastResult; }
        }
        #endregion

        #region Class ForecastResultDataTable
        /// <summary>
        /// Table of the forecast results
        /// </summary>
        public class ForecastResultDataTable : DataTable
        {
            /// <summary>
            /// Creates the table with its typed columns
            /// </summary>
            public ForecastResultDataTable() : base("ForecastResult")
            {
                // These names must match the strings the row properties index with, or property
                // access throws at run time; they also become the XML element names.
                Columns.Add("ID", typeof(string));
                Columns.Add("Legend", typeof(string));
                Columns.Add("StartTime", typeof(DateTime));
                Columns.Add("EndTime", typeof(DateTime));
                Columns.Add("Total", typeof(double));
                Columns.Add("Limit", typeof(double));
                Columns.Add("Difference", typeof(double));
                Columns.Add("Status", typeof(string));
                Columns.Add("StatusDescription", typeof(string));
            }

            /// <summary>
            /// Creates a new row of this table
            /// </summary>
            /// <returns>ForecastResultRow</returns>
            public ForecastResultRow NewForecastResultRow()
            {
                // The cast succeeds only because NewRowFromBuilder below returns
                // ForecastResultRow.
                return (ForecastResultRow)NewRow();
            }

            protected override Type GetRowType()
            {
                return typeof(ForecastResultRow);
            }

            /// <summary>
            /// DataTable calls this for every row it creates, including those from NewRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ForecastResultRow(builder);
            }
        }
        #endregion

        #region Class ForecastResultRow
        /// <summary>
        /// Forecast result of one contract
        /// </summary>
        public class ForecastResultRow : DataRow
        {
            /// <summary>
            /// Internal, so rows come only from the table's row builder.
            /// </summary>
            internal ForecastResultRow(DataRowBuilder rb) : base(rb)
            {
            }

            public string ID
            {
                // A new row holds DBNull in every column, so reading a property before setting it
                // throws InvalidCastException.
                get { return (string)this["ID"]; }
                set { this["ID"] = value; }
            }

            public string Legend
            {
                get { return (string)this["Legend"]; }
                set { this["Legend"] = value; }
            }

            public DateTime StartTime
            {
                get { return (DateTime)this["StartTime"]; }
                set { this["StartTime"] = value; }
            }

            public DateTime EndTime
            {
                get { return (DateTime)this["EndTime"]; }
                set { this["EndTime"] = value; }
            }

            public double Total
            {
                // The unboxing cast needs a stored double; the typed setter makes sure of that.
                get { return (double)this["Total"]; }
                set { this["Total"] = value; }
            }

            public double Limit
            {
                get { return (double)this["Limit"]; }
                set { this["Limit"] = value; }
            }

            public double Difference
            {
                get { return (double)this["Difference"]; }
                set { this["Difference"] = value; }
            }

            public string Status
            {
                get { return (string)this["Status"]; }
                set { this["Status"] = value; }
            }

            public string StatusDescription
            {
                get { return (string)this["StatusDescription"]; }
                set { this["StatusDescription"] = value; }
            }
        }
        #endregion
    }
}
