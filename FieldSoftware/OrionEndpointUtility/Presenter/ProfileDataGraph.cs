/*
 * Turns a DataProfileConsumption into a two-column DataTable, one row per entry with its timestamp
 * formatted as text. It also holds the profile along with a title, axis labels, a selected time
 * and a navigation flag for a chart.
 */
using System;
using System.Data;
using System.Windows.Forms.DataVisualization.Charting;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    /// <summary>
    /// Profile Data prepares a DataTable with CDateTime and Consumption columns
    /// to be used as the base for a MS Chart object.
    /// </summary>
    public class ProfileDataGraph
    {
        private ProfileDataGraph()
        {
            // Both columns are added without a type, so they take the DataColumn default of string
            // and Consumption values are stored as text.
            this.GraphData = new DataTable("chartData");
            GraphData.Columns.Add("CDateTime");
            GraphData.Columns.Add("Consumption");
        }
        public ProfileDataGraph(DataProfileConsumption dpc, string timeFormater)
            : this()
        {          
            this.Profile = dpc;
            foreach (var item in dpc)
            {
                DataRow row = GraphData.Rows.Add();
                // Entries whose times format to the same text still get separate rows.
                row["CDateTime"] = item.CDateTime.ToString(timeFormater);
                row["Consumption"] = item.Consumption;
            }
            this.YAxisLabel = string.Empty;
            this.Title = string.Empty;
            this.XAxisLabel = string.Empty;
            // Starts at the current time rather than at any entry's time.
            this.CurrentlySelected = DateTime.Now;
            this.NavigateEnable = true;
        }

        public DataProfileConsumption Profile { get; private set; }
        public DataTable GraphData { get; set; }
        public string YAxisLabel { get; set; }
        public string XAxisLabel { get; set; }
        public string Title { get; set; }
        public DateTime CurrentlySelected { get; set; }
        public bool NavigateEnable { get; set; }
    }
}
