using System.Windows;
using System.Windows.Controls;

namespace FakturaMVVM.Views
{
	/// <summary>
	/// Interaction logic for UsersListView.xaml
	/// </summary>
	public partial class UsersListView : Window
	{
		/// <summary>
		/// Only loads the XAML and adds no members of its own.
		/// </summary>
		public UsersListView()
		{
			this.InitializeComponent();
		}
	}
}
