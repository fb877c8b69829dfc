/*
 * Runs a four-page setup wizard. Each page receives this object as its IWizard and edits the
 * shared WizardBase settings through the Wizard property. Next and Back change SelectedPage by
 * index and jump over the third page unless the settings object is a SettingsOther. Finish applies
 * the settings and closes the window, and it is allowed only from the fourth page.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using FakturaMVVM.Config;
using FakturaMVVM.Config.Wizard;
using FakturaMVVM.Services;

namespace FakturaMVVM.ViewModel.Wizard
{
    public class WizardViewModel : DialogViewModelBase, IWizard
    {
        private ObservableCollection<IWizardPage> _tabPages;

        public ObservableCollection<IWizardPage> TabPages
        {
            get
            {
                if (_tabPages == null)
                {
                    // The page order fixes the indexes that the commands use: 0 to 3 for pages one
                    // to four.
                    _tabPages = new ObservableCollection<IWizardPage>()
                    {
                        new Page1ViewModel(this), new Page2ViewModel(this),
                        new Page3ViewModel(this), new Page4ViewModel(this)
                    };
                }
                return _tabPages;
            }
        }

        private IWizardPage _selectedPage;

        public IWizardPage SelectedPage
        {
            get
            {
                // This uses the backing field, so TabPages must have been read first to create the
                // collection.
                if (_selectedPage == null)
                {
                    _selectedPage = _tabPages.FirstOrDefault();
                }
                return _selectedPage;
            }
            set
            {
                _selectedPage = value;
                OnPropertyChanged(nameof(SelectedPage));
            }
        }

        #region Commands

        private ICommand _nextCommand;

        public ICommand NextCommand
        {
            get
            {
                return _nextCommand ?? (_nextCommand = new RelayCommand((param) =>
                    {
                        var index = _tabPages.IndexOf(_selectedPage);
                        // The currency and tax page, at index 2, is visited only when the settings
                        // are a SettingsOther. Otherwise, Next from index 1 goes straight to index
                        // 3.
                        if (_wizard.GetType() != typeof (SettingsOther))
                        {
                            if (_selectedPage is Page2ViewModel)
                            {
                                SelectedPage = _tabPages[index + 2];
                                return;
                            }
                        }
                        SelectedPage = _tabPages[index + 1];
                    },
                    (param) =>
                    {
                        // Next is disabled on the last page, and also until the current page sets
                        // NextPage. Page3ViewModel starts with NextPage true, so it never blocks.
                        return _selectedPage != _tabPages[_tabPages.Count - 1] && _selectedPage.NextPage;
                    }));
            }
        }

        private ICommand _backCommand;

        public ICommand BackCommand
        {
            get
            {
                return _backCommand ?? (_backCommand = new RelayCommand((param) =>
                    {
                        var index = _tabPages.IndexOf(_selectedPage);
                        if (_wizard.GetType() != typeof(SettingsOther))
                        {
                            // This mirrors Next: from index 3, Back goes to index 1 and skips the
                            // page that Next skipped.
                            if (_selectedPage is Page4ViewModel)
                            {
                                SelectedPage = _tabPages[index - 2];
                                return;
                            }
                        }
                        SelectedPage = _tabPages[index - 1];
                    },
                    (param) =>
                    {
                        // Back ignores NextPage and is disabled only on the first page.
                        return _selectedPage != _tabPages[0];
                    }));

            }
        }

        private ICommand _finishCommand;

        public ICommand FinishCommand
        {
            get
            {
                return _finishCommand ?? (_finishCommand = new RelayCommand((param) =>
                {
                    // The collected choices are applied before the dialog window closes.
                    _wizard.SetSettings();
                    CurrentWindowService.CloseWindow();
                },
                    (param) =>
                    {
                        // Finish needs the current page to be the fourth one and a stock control
                        // choice to have been made there.
                        return _selectedPage is Page4ViewModel && _selectedPage.NextPage;
                    }));
            }
        }

        #endregion

        private WizardBase _wizard;

        /// <summary>
        /// Nothing in this class creates the settings object. It has to be assigned before any page
        /// or command reads it.
        /// </summary>
        public WizardBase Wizard
        {
            get { return _wizard; }
            set { _wizard = value; }
        }
    }
}
