/*
 * Drives the setup wizard. It owns the pages, shows one at a time through Control, and moves
 * between them with the Next, Back and Finish commands. Page 1 hands the chosen settings object
 * back through a callback, and each later page gets a new view model bound to that object. Page 3
 * is shown only for Other; every other country finishes from page 2.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using FakturaMVVM.Core;
using FakturaMVVM.Properties;
using System.Windows.Input;

namespace FakturaMVVM.Config.Wizard.ViewModels
{
    public class WizardVM : BaseViewModel, IWizard
    {
        private List<TabItem> Items = new List<TabItem>();
        /// <summary>
        /// Set once the user picks the taxed or untaxed option on the current page-2 view model;
        /// leaving page 2 depends on it.
        /// </summary>
        private bool isTaxedChanged;
        private WizardBase wizard;
        public WizardBase Wizard { get => wizard; set => wizard = value; } 
        
        public System.Action FinishAction;

        private string nextButtonText = "OK";
        public string NextButtonText { 
            get => nextButtonText; 
            set { nextButtonText = value; OnPropertyChanged(nameof(NextButtonText)); } 
        }

        #region Stranice

        private Page1 page1;
        public Page1 Page1
        {
            get
            {
                // Subscribing when the page is first built lets the country chosen on page 1
                // replace Wizard.
                if (page1 == null)
                {
                    page1 = new Page1();
                    ((Page1VM)page1.DataContext).SetWizard += (WizardBase param) => Wizard = param;
                }
                return page1;
            }
        }

        private Page2 page2;
        public Page2 Page2
        {
            get { if (page2 == null) page2 = new Page2(); return page2; }
        }

        private Page3 page3;
        public Page3 Page3
        {
            get { if (page3 == null) page3 = new Page3(); return page3; }
        }

        #endregion

        #region Control
        private UserControl control;
        public UserControl Control
        {
            // Starts on page 1 when nothing has been shown yet.
            get { if (control == null) control = Page1; return control; }
            set { control = value; OnPropertyChanged(nameof(Control)); }
        }
        #endregion

        #region Text
        private string text;

        public string Text
        {
            get { return text; }
            set { text = value; OnPropertyChanged(nameof(Text)); }
        }
        #endregion
        #region Commands

        #region Next

        private ICommand nextCommand;
        public ICommand NextCommand
        {
            get
            {
                // Enabled on page 1 once a country is chosen, or on page 2 for Other after the tax
                // question is answered; && binds tighter than ||, so the first two tests form one
                // branch.
                if (nextCommand == null)
                    nextCommand = new RelayCommand(param =>
                {
                    // Prebacivanje sa page1 na page2
                    if (param is Page1)
                    {
                        // Each move forward from page 1 builds a new page 2 and view model, so the
                        // tax question must be answered again and the flag starts false.
                        isTaxedChanged = false;
                        Page2VM page2VM = new Page2VM(Wizard);
                        page2VM.TaxedChanged += () => isTaxedChanged = true;
                        page2 = new Page2();
                        page2.DataContext = page2VM;
                        Control = Page2;
                        return;
                    }
                    // Prebacivanje sa page2 na page3
                    if (param is Page2 && Wizard is SettingsOther)
                    {
                        // A new page 3 view model is built each time, so its currency and tax name
                        // start again from their defaults.
                        Page3VM page3VM = new Page3VM(Wizard);
                        page3 = new Page3();
                        page3.DataContext = page3VM;
                        Control = Page3;
                        return;
                    }
                    // Zavrsetak podesavanja
                    if (param is Page3 || param is Page2)
                    {
                        // Reached from page 3, or from page 2 for any settings type other than
                        // Other.
                        finish();
                    }
                }, 
                param => Wizard != null && Control == Page1 || 
                Control == Page2 && Wizard is SettingsOther
                && isTaxedChanged
                );
                return nextCommand;
            }
        }
        #endregion

        #region Back
        /// <summary>
        /// Back command 
        /// </summary>
        private ICommand backCommand;
        public ICommand BackCommand
        {
            get
            {
                if (backCommand == null)
                    backCommand = new RelayCommand(param =>
                {
                    // Page 3 goes back to page 2, which keeps its view model and earlier answer;
                    // page 2 goes back to page 1.
                    if (Control is Page3) Control = Page2;
                    else Control = Page1;

                }, param => Control != Page1);

                return backCommand;
            }
        }
        #endregion

        #region Finish

        private ICommand finishCommand;
        public ICommand FinishCommand
        {
            get
            {
                // Enabled on page 3, or on page 2 for the five named countries once the tax
                // question is answered.
                if (finishCommand == null)
                    finishCommand = new RelayCommand(param => finish()
                ,
                param => Control == Page3 || 
                Control == Page2 && isTaxedChanged &&  
                (Wizard is SettingsUK 
                || Wizard is SettingsUSA 
                || Wizard is SettingsAustralia 
                || Wizard is SettingsSpain 
                || Wizard is SettingsGermany)
                );
                return finishCommand;
            }
        }
        #endregion

        #endregion


        /// <summary>
        /// Finish - save settings
        /// </summary>
        private void finish()
        {
            // Wizard applies its settings, then the configuration is saved, and only then does
            // FinishAction run; Wizard must be set by this point.
            Wizard.SetSettings();
            Configuration.SaveDocumentSettings();
            FinishAction?.Invoke();
        }
    }
}
