/*
 * Offers the company's business details for editing by wrapping a new BusinessDetails in a
 * DocumentMessage, and saves them by handing off to that wrapper's saveDocument.
 */
using FakturaMVVM.Config.DocumentMessages;
using FakturaMVVM.Core;
using FakturaMVVM.Interfaces;
using FakturaMVVM.Model;
using FakturaMVVM.Model.DataXML;
using FakturaMVVM.ViewModel;
using FakturaMVVM.Views;
using System.Windows;

namespace FakturaMVVM.Config.ViewModels
{
    public class BusinessVM : BaseViewModel, IConfigSave
    {
        public DocumentMessage BusinessDetails { get; set; }
        public BusinessVM()
        {
            BusinessDetails = new DocumentMessage(new BusinessDetails());
        }
        public void Save()
        {
            BusinessDetails.saveDocument();
        }
    }
}
