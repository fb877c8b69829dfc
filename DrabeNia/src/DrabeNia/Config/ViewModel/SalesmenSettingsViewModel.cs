/*
 * Lists salesmen for a settings page and lets the user add, edit and remove them, sending each
 * change straight to the salesmen repository. Each row wraps one salesman entity and gets
 * ChangeIsDefault as a callback, so turning one row's default flag on first clears it on the other
 * rows. Add and Edit open a SalesmanEditViewModel dialog and copy its fields back only when the
 * dialog returns true. Edit and Remove are enabled only while a salesman is selected.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Domain.Abstract;
using DrabeNia.Domain.Entities;
using DrabeNia.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace DrabeNia.Config.ViewModel
{
	public class SalesmenSettingsViewModel : BaseViewModel
	{
		public ObservableCollection<SalesmanViewModel> Salesmen { get; set; } = new ObservableCollection<SalesmanViewModel>();

        private readonly IRepository repository;
		private readonly IDialogService dialogService;
		private readonly IMessageService messageService;
		private readonly IViewModelLocator locator;

		public SalesmenSettingsViewModel(
			IViewModelLocator locator,
			IRepository repository,
			IDialogService dialogService,
			IMessageService messageService)
		{
			this.locator = locator;
            this.repository = repository;
			this.dialogService = dialogService;
			this.messageService = messageService;

			// All rows share this page's ChangeIsDefault callback, so any row can clear the
			// default flag on the others.
			foreach (var s in repository.Salesmen.Collection)
			{
				Salesmen.Add(new SalesmanViewModel(repository.Salesmen, s, new Action(ChangeIsDefault)));
			}
		}

		private SalesmanViewModel salesman;
		public SalesmanViewModel SelectedSalesman
		{
			get { return salesman; }
			set
			{
				salesman = value;
				OnPropertyChanged(nameof(SelectedSalesman));
			}
		}

		/// <summary>
		/// Row view model: Name and IsDefault keep a local copy and also write through to the
		/// wrapped Salesman entity.
		/// </summary>
		public class SalesmanViewModel : BaseViewModel
		{
			private readonly ISalesmenRepository salesmenRepository;
			private readonly Action ChangeDefault;

			public Salesman Salesman { get; set; }

            public SalesmanViewModel(ISalesmenRepository salesmenRepository, Salesman salesman, Action changeDefault)
            {
                this.name = salesman.Name;
                this.salesmenRepository = salesmenRepository;
                this.Salesman = salesman;
                this.isDefault = salesman.IsDefault;
                this.ChangeDefault = changeDefault;
            }

            private string name;
            public string Name
            {
                get { return name; }
                set
                {
                    name = value;
                    Salesman.Name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }

            private bool isDefault;
            public bool IsDefault
            {
                get { return isDefault; }
                set
                {
                    // The callback runs before this row's own flag changes, so other rows are
                    // cleared first. The entity is then updated with true as the second argument
                    // on every set, including a set to false.
                    if (value) ChangeDefault.Invoke();
                    isDefault = value;
                    Salesman.IsDefault = value;
                    salesmenRepository.Update(Salesman, true);
                    OnPropertyChanged(nameof(IsDefault));
                }
            }
        }

		#region ADD

		private ICommand addCommand;
		public ICommand AddCommand
		{
			get
			{
				return addCommand ?? (addCommand = new RelayCommand((param) =>
				{
					var locator = this.locator.Get<SalesmanEditViewModel>();
					var result = this.dialogService.ShowDialog(locator, param, ResizeMode.NoResize);

					// The dialog result is a nullable bool read through .Value. Only a true result
					// creates and stores the new salesman.
					if (result.Value)
					{
						var salesman = new Salesman { Name = locator.Name, IsDefault = locator.IsDefault };
						// Other defaults are cleared before the new row joins the list, so the
						// sweep cannot reach the new row.
						if (salesman.IsDefault) ChangeIsDefault();
						Salesmen.Add(new SalesmanViewModel(repository.Salesmen, salesman, ChangeIsDefault));
						repository.Salesmen.Add(salesman, true);
					}
				}));
			}
		}

		#endregion

		#region EDIT

		private ICommand editCommand;
		public ICommand EditCommand
		{
			get
			{
				return editCommand ?? (editCommand = new RelayCommand(
					(param) =>
					{
						var locator = this.locator.Get<SalesmanEditViewModel>();
						// The dialog is pre-filled from the selected row. On a true result the
						// values go back through the row's setters, which also update the entity
						// and, for IsDefault, clear the other rows' defaults.
						locator.Name = SelectedSalesman.Name;
						locator.IsDefault = SelectedSalesman.IsDefault;

						var result = this.dialogService.ShowDialog(locator, param, ResizeMode.NoResize);

						if (result.Value)
						{
							SelectedSalesman.Name = locator.Name;
							SelectedSalesman.IsDefault = locator.IsDefault;
							repository.Salesmen.Update(SelectedSalesman.Salesman, true);
						}
					},
					select => SelectedSalesman != null));
			}
		}

		#endregion

		#region REMOVE

		private ICommand removeCommand;
		public ICommand RemoveCommand
		{
			get
			{
				return removeCommand ?? (removeCommand = new RelayCommand(
					(param) =>
					{
						// If any document's UserID matches this salesman's ID, the user must
						// confirm, and declining leaves everything unchanged. The entity is
						// removed from the repository before the row is removed from the list.
						if (repository.Documents.Collection.Where(s => s.UserID == SelectedSalesman.Salesman.ID).Any())
						{
							if (!messageService.ShowQuestionMessage(MessageResources.This_Salesperson_is_in_use_by_one_or_more_invoices_Remove_it_anyway)
								) return;
						}
						repository.Salesmen.Remove(SelectedSalesman.Salesman, true);
						Salesmen.Remove(SelectedSalesman);
					},
					select => SelectedSalesman != null));
			}
		}
		#endregion

		private void ChangeIsDefault()
		{
			// Each matching row is set to false through its setter, which also updates that row's
			// entity.
			foreach (var s in Salesmen.Where(s => s.IsDefault == true)) s.IsDefault = false;
		}

	}
}
