/*
 * Code-behind for the reports page that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace DrabeNia.View.Pages
{
	public partial class ReportsPage : UserControl
	{
		public ReportsPage()
		{
			InitializeComponent();
		}
	}
}
