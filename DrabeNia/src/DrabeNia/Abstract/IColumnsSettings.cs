/*
 * Declares editable column collections for documents, customers, purchases and products, with
 * products using ProductColumn, plus a SaveSettings flag and a separate Save method.
 */
using DrabeNia.Modules.Settings;
using System.Collections.ObjectModel;

namespace DrabeNia.Abstract
{
    public interface IColumnsSettings
    {
        ObservableCollection<Column> Documents { get; set; }

        ObservableCollection<Column> Customers { get; set; }

        ObservableCollection<ProductColumn> Products { get; set; }

        bool SaveSettings { get; set; }

        ObservableCollection<Column> Purchases { get; set; }

        void Save();
    }
}
