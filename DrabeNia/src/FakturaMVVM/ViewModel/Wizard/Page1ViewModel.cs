/*
 * Records the first wizard page's country choice. Setting any of the six bool properties to true
 * replaces the wizard's Wizard object with that country's settings object. Every setter then
 * raises change notification and sets NextPage. A false value leaves the earlier settings in
 * place.
 */
using FakturaMVVM.Config.Wizard;
using FakturaMVVM.Core;

namespace FakturaMVVM.ViewModel.Wizard
{
	public class Page1ViewModel : BaseViewModel, IWizardPage
	{
		/// <summary>
		/// Comes from the constructor; if it is null, setting any country property to true throws a
		/// NullReferenceException.
		/// </summary>
		private IWizard wizard;

		public bool NextPage { get; set; }

		private bool uk = false;
		public bool UK
		{
			get { return uk; }
			set
			{
				uk = value;
				if (value)
				{
					wizard.Wizard = new SettingsUK();
				}
				OnPropertyChanged("UK");
				// This runs even when value is false, so clearing a choice still leaves NextPage
				// true.
				NextPage = true;
			}
		}

		private bool usa = false;
		public bool USA
		{
			get { return usa; }
			set
			{
				usa = value;
				if (value)
				{
					wizard.Wizard = new SettingsUSA();
				}
				OnPropertyChanged("USA");
				NextPage = true;
			}
		}

		private bool australia = false;
		public bool Australia
		{
			get { return australia; }
			set
			{
				australia = value;
				if (value)
				{
					wizard.Wizard = new SettingsAustralia();
				}
				OnPropertyChanged("Australia");
				NextPage = true;
			}
		}

		private bool germany = false;
		public bool Germany
		{
			get { return germany; }
			set
			{
				germany = value;
				if (value)
				{
					wizard.Wizard = new SettingsGermany();
				}
				OnPropertyChanged("Germany");
				NextPage = true;
			}
		}

		private bool spain = false;
		public bool Spain
		{
			get { return spain; }
			set
			{
				spain = value;
				if (value)
				{
					wizard.Wizard = new SettingsSpain();
				}
				OnPropertyChanged("Spain");
				NextPage = true;
			}
		}

		private bool other = false;
		public bool Other
		{
			get { return other; }
			set
			{
				other = value;
				if (value)
				{
					wizard.Wizard = new SettingsOther();
				}
				OnPropertyChanged("Other");
				NextPage = true;
			}
		}

		public Page1ViewModel(IWizard wizard)
		{
			this.wizard = wizard;
		}
	}
}
