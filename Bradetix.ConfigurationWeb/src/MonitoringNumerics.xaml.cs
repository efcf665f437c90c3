/*
 * A user control bound to the shared measurement data, with buttons to reset its statistics and to
 * save it to a file. Saving asks for a file name and picks the export format from the chosen
 * extension: XML gets the Excel export and anything else gets the CSV export. The text is written
 * as UTF-16. XML output is wrapped in a SpreadsheetML workbook skeleton so the exported rows land
 * inside a worksheet table. Failures while opening or writing the file are reported through the
 * application's error dialog.
 */
namespace Bradetix.ConfigurationWeb
{
    using System.Windows;
    using System.Windows.Controls;
    using System.IO;
    using System.Text;
    using Bradetix.ConfigurationWeb.Model;

    /// <summary>
    /// Code behind for the Graphic View "MonitoringNumerics".
    /// </summary>
    public partial class MonitoringNumerics : UserControl
    {
        public MonitoringNumerics()
        {
            InitializeComponent();
            this.DataContext = DeviceModel.Instance.DeviceMeasurementData;
        }

        private void OnResetStatisticsClicked(object sender, RoutedEventArgs e)
        {
            DeviceModel.Instance.DeviceMeasurementData.ResetStatistics();
        }

        private void OnSaveToDiskClicked(object sender, RoutedEventArgs e)
        {
            // Configure save file dialog box
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.DefaultExt = "csv";
            dialog.Filter = "CSV Files (*.csv)|*.csv|Excel XML (*.xml)|*.xml|All files (*.*)|*.*";
            // FilterIndex is 1-based, so the CSV filter is preselected.
            dialog.FilterIndex = 1;

            // Show save file dialog box
            bool? result = dialog.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                // Save document
                string fileExt = dialog.SafeFileName.Substring(dialog.SafeFileName.LastIndexOf('.') + 1).ToUpper();
                // The extension is the text after the last '.', upper-cased, so "data.Xml" gives
                // "XML". A name with no dot gives LastIndexOf -1, so the whole name is used and
                // the CSV export is chosen.
                StringBuilder monitoringExport;
                // Only an exact "XML" selects the Excel format, and a name saved under the "All
                // files" filter with any other extension gets the CSV export.
                if (fileExt.Equals("XML"))
                {
                    // The export text is built before the file is opened, so a failure while
                    // building it is not caught by the try below.
                    monitoringExport = MonitoringDataExport.ExportMonitoringDataToExcel();
                }
                else
                {
                    monitoringExport = MonitoringDataExport.ExportMonitoringDataToCSV();
                }

                // The try covers opening the stream and all writes, and the catch shows an error
                // only when Application.Current is an App.
                try
                {
                    StreamWriter streamWriter = new StreamWriter(dialog.OpenFile(), Encoding.Unicode);
                    if (fileExt.Equals("XML"))
                    {
                        // The exported rows are written between this header and the closing tags
                        // below, so they end up inside the Table element.
                        // The writer writes UTF-16, and the declaration says so.
                        streamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"utf-16\"?>");
                        streamWriter.WriteLine("<?mso-application progid=\"Excel.Sheet\"?>");
                        streamWriter.WriteLine("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\">");
                        streamWriter.WriteLine("<DocumentProperties xmlns=\"urn:schemas-microsoft-com:office:office\">");
                        streamWriter.WriteLine("<Author></Author>");
                        // Both Created and LastSaved are set to the current local date as a long
                        // date string.
                        streamWriter.WriteLine("<Created>" + System.DateTime.Now.ToLocalTime().ToLongDateString() + "</Created>");
                        streamWriter.WriteLine("<LastSaved>" + System.DateTime.Now.ToLocalTime().ToLongDateString() + "</LastSaved>");
                        streamWriter.WriteLine("<Company></Company>");
                        streamWriter.WriteLine("<Version>12.00</Version>");
                        streamWriter.WriteLine("</DocumentProperties>");
                        streamWriter.WriteLine("<Worksheet ss:Name=\"Monitoring Numerics Export\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">");
                        streamWriter.WriteLine("<Table>");
                    }
                    // Both formats write the same prebuilt text here, and only XML gets the
                    // surrounding header and closing tags.
                    streamWriter.Write(monitoringExport.ToString());
                    if (fileExt.Equals("XML"))
                    {
                        streamWriter.WriteLine("</Table>");
                        streamWriter.WriteLine("</Worksheet>");
                        streamWriter.WriteLine("</Workbook>");
                    }

                    // Closing the writer flushes the buffered text to the file stream.
                    streamWriter.Close();
                }
                catch (System.Exception exception)
                {
                    App app = Application.Current as App;
                    if (app != null)
                    {
                        app.ShowErrorDialog("Unable to save file", exception.Message);
                    }
                    return;
                }
            }
        }
    }
}
