/*
 * Code-behind for the About view: it shows the version and build numbers and opens the online help
 * page in the browser.
 */
using System;
using System.Windows.Controls;
using System.Diagnostics;
using Microsoft.Win32;
using DrabeNia.Shared.Infrastructure;

namespace DrabeNia.View
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            // FillData runs after InitializeComponent because it writes to labels that call
            // creates.
            InitializeComponent();
            FillData();
        }

        public void FillData()
        {
            versionLabel.Content = string.Format("{0}: {1}", Properties.Resources.Version, VersionCheck.GetVersion);
            
            // The build label is filled only when the revision is not "0"; revision "12" shows
            // "Build 12", while "0" leaves the label as declared in XAML.
            if(VersionCheck.GetRevision != "0")
                buildLabel.Content = string.Format("Build {0}", VersionCheck.GetRevision);
        }

        /// <summary>
        /// Launches the browser and displays the help page.
        /// </summary>
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
                // UseShellExecute lets the operating system open the address with the default
                // browser instead of starting it as an executable.
                Process.Start(new ProcessStartInfo("http://www.product-help.example/Help/Modules.html") { UseShellExecute = true });
        }
    }
}
