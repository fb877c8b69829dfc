/*
 * Plain holder for one filter choice, with an id to match against, a display name and a selection
 * flag. It raises no change notifications.
 */
namespace DrabeNia.Model
{
    public class FilterItem
    {
        private int _id;
        private bool _isSelected;
        private string _filterName;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        public string FilterName
        {
            get { return _filterName; }
            set { _filterName = value; }
        }
    }
}
