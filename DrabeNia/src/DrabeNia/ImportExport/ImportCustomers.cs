/*
 * Moves customer and supplier records between the repository and semicolon-separated files. Export
 * writes every record from the customer repository under a header row, and SaveTemplate writes
 * only a header. Load parses a file into ImportCustomerModel rows, and it returns null rather than
 * an empty list when nothing usable is found. Import and ImportSuppliers add such rows as new
 * records flagged by role and numbered after the highest existing Id. All three file layouts share
 * the same eleven-column order, so an exported file can be loaded back.
 */
using DrabeNia.Abstract;
using DrabeNia.Common;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.ImportExport.Model;
using DrabeNia.Properties;
using DrabeNia.Services;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DrabeNia.ImportExport
{
    public class ImportCustomers : IExportImportCustomers, IExportImport<ImportCustomerModel>
    {
        private readonly IRepository _repository;
        private readonly IMessageService messageService;
        private readonly ISettings settings;

        public ImportCustomers(IRepository repository, IMessageService messageService, ISettings settings)
        {
            _repository = repository;
            this.messageService = messageService;
            this.settings = settings;
        }

        public void Export()
        {
            var dialog = new SaveFileDialog
            {
                DefaultExt = "csv",
                AddExtension = true,
                FileName = Resources.Customers,
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                OverwritePrompt = true,
                Title = Resources.Save_customers,
                ValidateNames = true
            };

            if (dialog.ShowDialog() == true)
            {
                UiServices.WaitCursor();
                try
                {
                    var sb = new StringBuilder();
                    // Only the City header comes from resources; Load recognises a header by its
                    // Name and Tax Number fields alone, so that header does not affect re-import.
                    sb.Append("Name").Append(';').Append("Tax Number").Append(';').Append("Address").Append(';')
                        .Append(Resources.City).Append(';').Append("State").Append(';').Append("Post Code").Append(';').Append("Country").Append(';')
                        .Append("Phone").Append(';').Append("Mobile").Append(';').Append("Email").Append(';').Append("Note").Append(';');

                    // The collection is written without any filter on the customer or supplier
                    // flags.
                    foreach (var customer in _repository.CustomerRepository.Collection)
                    {
                        sb.AppendLine();
                        // Person is written into the Note column, which Load maps back to Note and
                        // Import copies into Person. Each row has eleven fields with no trailing
                        // ';', while the header has a trailing one.
                        sb.Append(customer.Name).Append(';').Append(customer.TaxNumber).Append(';').Append(customer.Address)
                            .Append(';').Append(customer.City).Append(';').Append(customer.State).Append(';').Append(customer.PostCode)
                            .Append(';').Append(customer.Country).Append(';').Append(customer.Phone)
                            .Append(';').Append(customer.Mobile).Append(';').Append(customer.Email).Append(';').Append(customer.Person);
                    }
                    // The text is written in one call after the loop, so a failure while building
                    // rows leaves no file behind.
                    File.WriteAllText(dialog.FileName, sb.ToString(), Encoding.UTF8);
                    messageService.ShowInformationMessage(MessageResources.Operation_has_been_successful);
                }
                catch
                {
                    messageService.ShowErrorMessage(MessageResources.Something_went_wrong_Operation_failed);
                }
            }
        }

        /// <summary>
        /// Imports the rows as customers, with IsCustomer true and IsSupplier false.
        /// </summary>
        public bool Import(List<ImportCustomerModel> list)
        {
            return Import(list, false);
        }

        /// <summary>
        /// Shared by both entry points; importSuppliers only decides the two role flags.
        /// </summary>
        private bool Import(List<ImportCustomerModel> customers, bool importSuppliers)
        {
            UiServices.WaitCursor();
            try
            {
                // New numbers continue from the highest existing Id, not from existing Number
                // values. For example, with a maximum Id of 7 and three rows, the new records get
                // numbers built from "8", "9" and "10".
                int i = 0;

                // This check keeps Max from throwing when there are no customers.
                if (_repository.CustomerRepository.Collection.Any())
                {
                    i = _repository.CustomerRepository.Collection.Max(s => s.Id);
                }

                foreach (var customer in customers)
                {
                    _repository.CustomerRepository.Add(new CustomerModel
                    {
                        Name = customer.Name,
                        TaxNumber = customer.TaxNumber,
                        City = customer.City,
                        Address = customer.Address,
                        PostCode = customer.PostCode,
                        Country = customer.Country,
                        State = customer.State,
                        Mobile = customer.Mobile,
                        Phone = customer.Phone,
                        Email = customer.Email,
                        Person = customer.Note,
                        Number = $"{++i}".ConvertToNumber(),
                        IsSupplier = importSuppliers,
                        IsCustomer = !importSuppliers
                    });
                }

                // Changes are saved once after all rows are added. Any exception from the adds or
                // the save is shown with its message, and the method returns false.
                _repository.CustomerRepository.SaveChanges();
                return true;
            }
            catch (Exception ex)
            {
                messageService.ShowErrorMessage($"{MessageResources.Operation_failed}{Environment.NewLine}{ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Same import with the role flags reversed, giving IsSupplier true and IsCustomer false.
        /// </summary>
        public bool ImportSuppliers(List<ImportCustomerModel> list)
        {
            return Import(list, true);
        }

        /// <summary>
        /// A line becomes a row only when it splits into at least eleven ';'-separated fields and
        /// its first field is not empty; fields past the eleventh are ignored. Other lines, blank
        /// ones included, are counted and reported together in one message. For example, a header,
        /// two valid rows and a nine-field line give two rows and a count of 1.
        /// </summary>
        public List<ImportCustomerModel> Load(string path)
        {
            int skippedItems = 0;
            try
            {
                // UTF-8 is the default, but a byte order mark in the file overrides it. The reader
                // is closed when this block is left.
                using (var reader = new StreamReader(File.OpenRead(path), Encoding.UTF8, true))
                {

                var collection = new List<ImportCustomerModel>();
                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    var values = line?.Split(';');
                    var firstIteration = true;

                    if (values?.Count() >= 11 && !string.IsNullOrEmpty(values[0]))
                    {
                        // A line whose first two fields read Name and Tax Number matches the
                        // header written by Export and SaveTemplate, and it is neither added nor
                        // counted as skipped.
                        if (firstIteration && values[0] == "Name" && values[1] == "Tax Number")
                        {
                            firstIteration = false;
                        }
                        else
                        {
                            collection.Add(new ImportCustomerModel
                            {
                                Name = values[0],
                                TaxNumber = values[1],
                                Address = values[2],
                                City = values[3],
                                State = values[4],
                                PostCode = values[5],
                                Country = values[6],
                                Phone = values[7],
                                Mobile = values[8],
                                Email = values[9],
                                Note = values[10]
                            });
                        }
                    }
                    else
                    {
                        skippedItems++;
                    }
                }

                if (skippedItems > 0)
                {
                    messageService.ShowInformationMessage(
                        $"{skippedItems} rows has been omitted because of errors.");
                }

                // An empty result is returned as null, the same value returned after an error.
                return collection.Count > 0 ? collection : null;
                }
            }
            catch (IOException)
            {
                // An IOException, such as the one File.OpenRead throws when another process holds
                // the file, gets its own message; all other exceptions show their own text.
                messageService.ShowInformationMessage("File is in use by other program. Import failed.");
            }
            catch (Exception ex)
            {
                messageService.ShowErrorMessage($"{MessageResources.Operation_failed}{Environment.NewLine}{ex.Message}");
            }
            return null;
        }

        /// <summary>
        /// The template header has eleven fields and no trailing ';', which is exactly the minimum
        /// Load accepts, so a filled-in template loads without edits.
        /// </summary>
        public void SaveTemplate()
        {
            var builder = new StringBuilder();
            builder.Append("Name").Append(';').Append("Tax Number").Append(';').Append("Address").Append(';').Append("City")
                .Append(';').Append("State").Append(';').Append("Post Code").Append(';').Append("Country").Append(';')
                .Append("Phone").Append(';')
                .Append("Mobile").Append(';').Append("Email").Append(';').Append("Note");

            var dialog = new SaveFileDialog
            {
                DefaultExt = "csv",
                AddExtension = true,
                FileName = Resources.Customers,
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                OverwritePrompt = true,
                Title = Resources.Import_Customers,
                ValidateNames = true
            };

            if (dialog.ShowDialog() == true)
            {
                // No encoding is passed, so the text is written as UTF-8 without a byte order
                // mark, which Load reads as UTF-8 by default.
                File.WriteAllText(dialog.FileName, builder.ToString());
            }
        }
    }
}
