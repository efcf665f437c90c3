/*
 * Builds a device test report, either as semicolon-separated CSV text or as XML spreadsheet rows,
 * and returns it in a StringBuilder. The two public entry points pass a format constant to
 * ExportMonitoringData, which writes the whole report top to bottom in a fixed order. The report
 * holds a title block, device details, blank "[fill out]" rows for the tester, and two tables of
 * measurement rows. The table values are read from the DeviceModel.Instance singleton. Each field
 * first goes through FormatField, which turns it into a CSV field or an XML Cell, and then through
 * BuildStringOfRow, which wraps the fields as one row in that same format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bradetix.ProfileEditor.Model
{
    /// <summary>
    /// Stateless helper: every member is static, and the only state is the shared singleton model
    /// that is read during an export.
    /// </summary>
    class MonitoringDataExport
    {
        /// <summary>
        /// One value serves both the "sep=" header line and the join in the CSV row writer, so a
        /// change here keeps the two in step.
        /// </summary>
        private static string CSV_SEPARATOR = ";";

        /// <summary>
        /// The methods below compare the format by string value, and the switch in FormatField uses
        /// these constants as case labels.
        /// </summary>
        public const string FORMAT_CSV = "CSV";
        public const string FORMAT_XML = "XML";

        /// <summary>
        /// Produces only Row, Cell and Data elements with ss:Type attributes, in the style of
        /// Excel's XML spreadsheet format.
        /// </summary>
        public static System.Text.StringBuilder ExportMonitoringDataToExcel()
        {
            return ExportMonitoringData(FORMAT_XML);
        }
        
        /// <summary>
        /// Export Monitoring Data to CSV format
        /// </summary>
        public static System.Text.StringBuilder ExportMonitoringDataToCSV()
        {
            return ExportMonitoringData (FORMAT_CSV);
        }

        /// <summary>
        /// Writes every row in one pass. Each field must be formatted with the same strFormat that
        /// is passed to BuildStringOfRow, or CSV text would end up inside XML rows and the reverse.
        /// For any other format string, FormatField returns the text unchanged and the row writers
        /// append nothing, so only the "sep=" check decides whether a header line appears.
        /// </summary>
        private static System.Text.StringBuilder ExportMonitoringData(string strFormat)
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            // A single list is reused for every multi-field row, so each row starts with Clear;
            // without it a row would also repeat all the fields of the rows before it.
            List<string> lstLine = new List<string>();

            if (strFormat.Equals(FORMAT_CSV))
            {
                // Excel reads a first line of the form "sep=;" as the delimiter to use, so the
                // file opens in columns whatever the regional list separator is.
                strBuilder.AppendLine("sep=" + CSV_SEPARATOR);
            }
            EnumConverter Converter = new EnumConverter();
            RalmedexDeviceTypeEnum deviceType = DeviceModel.Instance.DeviceParameter.DeviceType;
            // The converted device type is written twice, here in the title and again in the Test
            // Equipment row, by two separate Convert calls.
            string title = Converter.Convert (DeviceModel.Instance.DeviceParameter.DeviceType, null, null, null).ToString() + " Testreport";
            BuildStringOfRow(strBuilder, FormatField(title, strFormat), strFormat);
            string byWho;
            // The credit line in the second row depends only on the device type: one enum value
            // gets one text, and all other types get the other.
            if (deviceType.Equals(RalmedexDeviceTypeEnum.Fluke_VT305))
            {
                byWho = "by Contoso Instruments";
            }
            else
            {
                byWho = "©by telvarel, Switzerland";
            }
            BuildStringOfRow(strBuilder, FormatField (byWho, strFormat), strFormat);
            // A single empty field used as a spacer: in CSV it is an empty line, in XML a row
            // holding one empty String cell.
            BuildStringOfRow (strBuilder, FormatField ("", strFormat), strFormat);
            lstLine.Clear ();
            // Section layout: the section label sits in column one, and the rows that follow leave
            // column one empty so their key/value pairs line up under the label.
            lstLine.Add (FormatField ("Test Center", strFormat));
            lstLine.Add (FormatField ("Company", strFormat));
            // The "[fill out]" placeholders fail the decimal parse, so in XML they become String
            // cells for the user to overwrite.
            lstLine.Add(FormatField ("[fill out]", strFormat));
            BuildStringOfRow (strBuilder, lstLine, strFormat);;
            lstLine.Clear ();
            lstLine.Add (FormatField ("", strFormat));
            lstLine.Add (FormatField ("Address", strFormat));
            lstLine.Add(FormatField ("[fill out]", strFormat));
            BuildStringOfRow (strBuilder, lstLine, strFormat);
            lstLine.Clear ();
            lstLine.Add (FormatField ("", strFormat));
            lstLine.Add (FormatField ("Operator/Tester", strFormat));
            lstLine.Add(FormatField ("[fill out]", strFormat));
            BuildStringOfRow (strBuilder, lstLine, strFormat);
            BuildStringOfRow (strBuilder, FormatField ("", strFormat), strFormat);
            lstLine.Clear ();
            lstLine.Add (FormatField ("Test Equipment", strFormat));
            lstLine.Add (FormatField ("Device", strFormat));
            lstLine.Add(FormatField (Converter.Convert (DeviceModel.Instance.DeviceParameter.DeviceType, null, null, null).ToString(), strFormat));
            BuildStringOfRow (strBuilder, lstLine, strFormat);
            lstLine.Clear ();
            lstLine.Add (FormatField ("", strFormat));
            lstLine.Add (FormatField ("Serial Number", strFormat));
            lstLine.Add(FormatField (DeviceModel.Instance.DeviceParameter.SerialNumber, strFormat));
            BuildStringOfRow (strBuilder, lstLine, strFormat);
            lstLine.Clear ();
            lstLine.Add (FormatField ("", strFormat));
            lstLine.Add (FormatField ("Next Calibration", strFormat));
            // With no calibration date the row has only the two label fields, so no value cell is
            // written.
            if (DeviceModel.Instance.DeviceParameter.NextCalibrationDate != null)
            {
                lstLine.Add(FormatField (DeviceModel.Instance.DeviceParameter.NextCalibrationDate, strFormat));
            }
            BuildStringOfRow (strBuilder, lstLine, strFormat);
            BuildStringOfRow (strBuilder, FormatField ("", strFormat), strFormat);
            lstLine.Clear ();
            lstLine.Add (FormatField ("Test Object", strFormat));
            lstLine.Add (FormatField ("Customer", strFormat));
            lstLine.Add(FormatField ("[fill out]", strFormat));
            BuildStringOfRow (strBuilder, lstLine, strFormat);
            lstLine.Clear ();
            lstLine.Add (FormatField ("", strFormat));
            lstLine.Add (FormatField ("Department", strFormat));
            lstLine.Add (FormatField ("[fill out]", strFormat));
            BuildStringOfRow (strBuilder, lstLine, strFormat);
            lstLine.Clear ();
            lstLine.Add (FormatField ("", strFormat));
            lstLine.Add (FormatField ("Brand Name", strFormat));
            lstLine.Add(FormatField ("[fill out]", strFormat));
            BuildStringOfRow (strBuilder, lstLine, strFormat);
            lstLine.Clear ();
            lstLine.Add (FormatField ("", strFormat));
            lstLine.Add (FormatField ("Type", strFormat));
            lstLine.Add(FormatField ("[fill out]", strFormat));
            BuildStringOfRow (strBuilder, lstLine, strFormat);
            lstLine.Clear ();
            lstLine.Add (FormatField ("", strFormat));
            lstLine.Add (FormatField ("Serial Number", strFormat));
            lstLine.Add(FormatField ("[fill out]", strFormat));
            BuildStringOfRow (strBuilder, lstLine, strFormat);
            lstLine.Clear ();
            lstLine.Add (FormatField ("", strFormat));
            lstLine.Add (FormatField ("Operating Hours", strFormat));
            lstLine.Add(FormatField ("[fill out]", strFormat));
            BuildStringOfRow (strBuilder, lstLine, strFormat);
            BuildStringOfRow (strBuilder, FormatField ("", strFormat), strFormat);
            // Both tables below share a six-column header: label, Unit, Value, Min, Max, Average.
            // This matches the field order that GenerateMeasurementDataRow produces.
            BuildStringOfRow (strBuilder, FormatField ("DATA", strFormat), strFormat);
            lstLine.Clear ();
            lstLine.Add (FormatField ("Measurement Values", strFormat));
            lstLine.Add (FormatField ("Unit", strFormat));
            lstLine.Add (FormatField ("Value", strFormat));
            lstLine.Add (FormatField ("Min", strFormat));
            lstLine.Add (FormatField ("Max", strFormat));
            lstLine.Add(FormatField ("Average", strFormat));
            BuildStringOfRow (strBuilder, lstLine, strFormat);
            // The measurement rows are written in the fixed order of these calls, one row per
            // property of the shared measurement data.
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.PressureAmbient, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.PressureHigh, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.PressureChannel, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.PressureDiff, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.Flow, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.Temperature, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.OxygenConcentration, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.Volume, strFormat), strFormat);
            BuildStringOfRow (strBuilder, FormatField ("",  strFormat), strFormat);
            lstLine.Clear ();
            lstLine.Add (FormatField ("Respiratory Parameters", strFormat));
            lstLine.Add (FormatField ("Unit", strFormat));
            lstLine.Add (FormatField ("Value", strFormat));
            lstLine.Add (FormatField ("Min", strFormat));
            lstLine.Add (FormatField ("Max", strFormat));
            lstLine.Add (FormatField ("Average", strFormat));
            BuildStringOfRow (strBuilder, lstLine, strFormat);
            // The respiratory parameters use the same six-column row layout as the measurement
            // values above.
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.Peep, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.PMean, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.PPeak, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.PPlateau, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.Ve, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.Vi, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.TitoTcyc, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.PFInsp, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.PFExp, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.Vte, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.Vti, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.Rate, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.ItoE, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.Te, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.Ti, strFormat), strFormat);
            BuildStringOfRow(strBuilder, GenerateMeasurementDataRow(DeviceModel.Instance.DeviceMeasurementData.Compliance, strFormat), strFormat);
            BuildStringOfRow (strBuilder, FormatField ("",  strFormat), strFormat);
            return strBuilder;
        }

        /// <summary>
        /// Puts the fields in header order, Name, Unit, Value, Min, Max, Average. In XML, numeric
        /// text in the last four becomes Number cells, while Name and Unit stay String cells unless
        /// their text also parses as a decimal.
        /// </summary>
        private static List<string> GenerateMeasurementDataRow(MeasurementData data, string strFormat)
        {
            return new List<string>(new string[] { FormatField(data.Name.ToString(), strFormat), FormatField(data.Unit.ToString(), strFormat), FormatField(data.Value, strFormat), FormatField(data.Min, strFormat), FormatField(data.Max, strFormat), FormatField(data.Average, strFormat) });
        }


        private static void BuildStringOfRow(System.Text.StringBuilder strBuilder, List<string> lstFields, string strFormat)
        {
            // In XML each formatted field goes on its own line between the Row tags. A format that
            // matches neither branch leaves the builder untouched.
            if (strFormat == FORMAT_XML)
            {
                strBuilder.AppendLine("<Row>");
                strBuilder.AppendLine(String.Join("\r\n", lstFields.ToArray()));
                strBuilder.AppendLine("</Row>");
            }
            else if (strFormat == FORMAT_CSV)
            {
                // For example, the fields "Test Equipment", "Device" and "X" become the line "Test
                // Equipment;Device;X".
                strBuilder.AppendLine(String.Join (CSV_SEPARATOR, lstFields.ToArray ()));
            }
        }

        /// <summary>
        /// Overload for a row with one field; its output matches the list version given a
        /// one-element list.
        /// </summary>
        private static void BuildStringOfRow(System.Text.StringBuilder strBuilder, string line, string strFormat)
        {
            if (strFormat == FORMAT_XML)
            {
                strBuilder.AppendLine("<Row>");
                // Joining a one-element array gives back just that element, so the row holds the
                // single cell.
                strBuilder.AppendLine(String.Join("\r\n", new string[] { line }));
                strBuilder.AppendLine("</Row>");
            }
            else if (strFormat == FORMAT_CSV)
            {
                // The field is written as the whole line, so a one-field CSV row has no separator.
                strBuilder.AppendLine(line);
            }
        }

        /// <summary>
        /// Formats one field for the target format. XML always gets a complete Cell element, while
        /// CSV gets bare text that the row writer joins with the separator.
        /// </summary>
        private static string FormatField(string data, string format)
        {
            switch (format)
            {
                case FORMAT_XML:
                    decimal result;
                    // The text is read in the current culture, as the values were formatted, and
                    // a Number cell holds it in the invariant form the format requires; decimal
                    // keeps the shown digits, so "2,0" is written as 2.0. Labels, "[fill out]"
                    // and empty strings fail the parse and become String cells.
                    if (Decimal.TryParse(data, out result))
                    {
                        return String.Format("<Cell><Data ss:Type=\"Number\">{0}</Data></Cell>", result.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        // The text is inserted as is; a null value fails the parse above and,
                        // through String.Format, gives an empty String cell.
                        return String.Format("<Cell><Data ss:Type=\"String\">{0}</Data></Cell>", data);
                    }
                case FORMAT_CSV:
                    // A null value becomes an empty field. Carriage returns and line feeds are
                    // removed so that a value cannot split its row across lines.
                    return String.Format("{0}", (data ?? "").Replace("\"", "\"\"\"").Replace("\n", "").Replace("\r", ""));
                default:
                    // Only reached for a format other than the two constants; the text is returned
                    // unchanged, null included.
                    return data;
            }
        }
    }
}
