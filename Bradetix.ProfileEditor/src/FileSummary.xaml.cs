/*
 * Shows a summary of the whole device model and saves or loads it as a .profile file. The owner
 * and company text boxes push their text to the model on Enter and drop pending edits on Escape by
 * resetting the data context. Save and load hand the file stream to a profile serializer or
 * deserializer built on the model singleton, and show any exception's message in a box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.IO;

namespace Bradetix.ProfileEditor
{
	public partial class FileSummary : UserControl
    {
		#region Constructor

    	public FileSummary()
        {
			InitializeComponent();
			// This is to force the RadWatermarkTextBox controls to update the model on enter key press (see OnKeyDown)
			this.m_ownerName.KeyDown   += OnKeyDown;
			this.m_companyName.KeyDown += OnKeyDown;

			// Set the data context to the overall device configuration
            this.DataContext = Model.DeviceModel.Instance;

			// Show also the assembly version, from AssemblyInfo.cs
			System.Reflection.AssemblyName thisAssemblyName = new System.Reflection.AssemblyName(System.Reflection.Assembly.GetExecutingAssembly().FullName);

			// Major and minor print as they are and build is padded to three digits, so version
			// 2.1.7 shows as 2.1.007; the revision is not shown.
			m_profileEditorVersion.Text = string.Format("{0}.{1}.{2:D3}", thisAssemblyName.Version.Major, thisAssemblyName.Version.Minor, thisAssemblyName.Version.Build);
        }

		#endregion Constructor

		#region Event Handlers

		// This is to force the RadWatermarkTextBox controls to update the model on enter key press
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if(e.Key == Key.Enter)
			{
				// Only TextBox senders are handled; anything else is ignored.
				TextBox textBox = sender as TextBox;
				if(textBox != null)
				{
					// Writes the current text to the bound model property at once instead of
					// waiting for the binding's normal update trigger.
					textBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
				}
			}
			else if(e.Key == Key.Escape)
			{
				// Escape discards the pending edit by rebinding to the model
        		this.DataContext = null;
        		// Set the data context to the overall device configuration
            	this.DataContext = Model.DeviceModel.Instance;
			}
		}

		private void OnSaveConfigProfileClick(object sender, RoutedEventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Config profile (*.profile)|*.profile";
            dlg.DefaultExt = "profile";
            // ShowDialog returns a nullable bool, so both false and null count as cancelled.
            if (dlg.ShowDialog() == true)
            {
                Stream outputStream = dlg.OpenFile();
                if (outputStream.CanWrite == true)
                {
                    Model.ProfileSerializer profileSer = new Model.ProfileSerializer(Model.DeviceModel.Instance);
                    try
                    {
                        profileSer.SerializeConfig(outputStream);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Export error: " + ex.Message);
                    }
                    // Flush and close come after the catch, so they also run after a failed
                    // export.
                    outputStream.Flush();
                    outputStream.Close();
                }
                else
                {
                    MessageBox.Show("Unable to write to the file");  
                }
            }        
		}

		private void OnLoadConfigProfileClick(object sender, RoutedEventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Config profile (*.profile)|*.profile";
            if (dlg.ShowDialog() == true)
            {
                Stream fileStream = dlg.File.OpenRead();
                if (fileStream.CanRead == true)
                {
                    Model.ProfileDeserializer profileSer = new Model.ProfileDeserializer(Model.DeviceModel.Instance);
                    try
                    {
                        profileSer.DeserializeConfig(fileStream);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Import error: " + ex.Message);
                    }
                }
                else
                {
                    MessageBox.Show("Unable to read the file");  
                }
            }
		}
		#endregion Event Handlers
	}

}
