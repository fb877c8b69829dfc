/*
 * Reports user control whose code opens the contractorsList drop-down on key presses.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace FakturaMVVM.Views.UserControls
{
	/// <summary>
	/// Interaction logic for ReportsPage.xaml
	/// </summary>
	public partial class ReportsPage : UserControl
	{
		public ReportsPage()
		{
			this.InitializeComponent();
		}

        /// <summary>
        /// Any key opens the list, because e.Key is never inspected.
        /// </summary>
        private void contractorsList_KeyDown(object sender, KeyEventArgs e)
        {
            contractorsList.IsDropDownOpen = true;
        }
	}
}
