namespace DrabeNia.View
{
    /// <summary>
    /// Interaction logic for AddDocName.xaml
    /// </summary>
    public partial class AddDocName
    {
        public AddDocName()
        {
            // Loads the XAML markup; named elements exist only after this call.
            this.InitializeComponent();
        }
    }
}
