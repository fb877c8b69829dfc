/*
 * Holds the editable labels shared by sales documents, each a TextItem built by GetDocumentText
 * from a resource default and a custom name stored in documentSettings. Items gathers them for
 * display, and its first read reads every property. That fills the backing fields from which
 * SaveTextOnDocuments and SaveBankAccountText copy CustomName. Derived classes override the four
 * document-specific properties and append them to Items in their constructors. Apart from
 * BillingAddress and ShippingAddress, every property builds a new TextItem on each read and
 * replaces its field.
 */
using System.Collections.Generic;
using DrabeNia.Properties;

namespace DrabeNia.Modules.Settings.DocumentText;

public class DocumentText : BaseDocumentText, ITextOnDocument, IBankAccountText
{
    /// <summary>
    /// Built on the first read of Items and then kept, so later reads return the same list holding
    /// the same TextItem instances.
    /// </summary>
    private List<TextItem> items;
    private TextItem billingAddress;
    private TextItem shippingAddress;
    private TextItem dueDate;
    private TextItem paymentTerm;
    private TextItem paymentDays;
    private TextItem paymentMethod;
    private TextItem salesperson;
    private TextItem rowNumberColumn;
    private TextItem codeColumn;
    private TextItem itemsColumn;
    private TextItem quantityColumn;
    private TextItem unitOfMeasureColumn;
    private TextItem unitPriceColumn;
    private TextItem discountColumn;
    private TextItem subtotalColumn;
    private TextItem taxRateColumn;
    private TextItem taxAmountColumn;
    private TextItem percentColumn;
    private TextItem amountColumn;
    private TextItem tax2Column;
    private TextItem tax3Column;
    private TextItem totalAmountColumn;
    private TextItem amountInWords;
    private TextItem subtotalSummary;
    private TextItem totalSummary;
    private TextItem totalDueInSummary;
    private TextItem paid;
    private TextItem balanceDue;
    private TextItem previousBalance;
    /// <summary>
    /// These fields are protected so derived classes can assign them from their property overrides
    /// and read them in their save methods. The four document fields stay null in this class until
    /// a derived override of the matching property runs.
    /// </summary>
    protected TextItem customerTaxNumber;
    protected TextItem customerMobile;
    protected TextItem documentTitle;
    protected TextItem documentNumber;
    protected TextItem documentDate;
    protected TextItem purchaseOrder;
    private TextItem bankMessage;
    private TextItem bankName;
    private TextItem bankAccontName;
    private TextItem sortCode;
    private TextItem bankAccountNumber;

    public DocumentText(IConfigurationSettings settings, IDocumentSettings documentSettings) : base(settings, documentSettings)
    {
    }

    /// <summary>
    /// The list is built once in this order: nine detail items, fifteen columns, seven summary
    /// items and five bank items, 36 in all. Building it reads every property, which fills the
    /// backing fields the save methods need. The four document-specific items are not included;
    /// derived classes append them.
    /// </summary>
    public List<TextItem> Items => items ?? (items = new List<TextItem>
        { BillingAddress, ShippingAddress, DueDate, PaymentTerm, PaymentDays, PaymentMethod, Salesperson, CustomerTaxNumber, CustomerMobile,
            RowNumberColumn, ItemsColumn, CodeColumn, QuantityColumn, UnitOfMeasureColumn, UnitPriceColumn,
            DiscountColumn, TaxRateColumn, TaxAmountColumn, Tax2Column, Tax3Column, PercentColumn, AmountColumn, SubtotalColumn, TotalAmountColumn,
            AmountInWords, SubtotalSummary, TotalSummary, TotalDueSummary, Paid, BalanceDue, PreviousBalance, 
            BankMessage, BankName, BankAccountName, SortCode, BankAccountNumber
        });

    /// <summary>
    /// ??= builds this item only on the first read, so later reads return the same instance and
    /// edits to its CustomName last until they are saved.
    /// </summary>
    public TextItem BillingAddress => billingAddress ??=
        GetDocumentText(Section.Documents, PlaceType.Address, nameof(BillingAddress), documentSettings.BillingAddressName);


    /// <summary>
    /// Same lazy pattern as BillingAddress; the resource key comes from nameof, so renaming the
    /// property changes the key that is looked up.
    /// </summary>
    public TextItem ShippingAddress => shippingAddress ??= GetDocumentText(Section.Documents,
        PlaceType.Address, nameof(ShippingAddress), documentSettings.ShippingAddressName);

    /// <summary>
    /// Each read builds a new TextItem from the current documentSettings value and overwrites
    /// dueDate. An edited instance taken from Items is therefore replaced, and the save copies from
    /// whichever instance was read last.
    /// </summary>
    public TextItem DueDate => dueDate = GetDocumentText(Section.Documents,
        PlaceType.DocumentDetails, nameof(DueDate), documentSettings.DueDateName);
    public TextItem PaymentTerm => paymentTerm = GetDocumentText(Section.Documents,
        PlaceType.DocumentDetails, nameof(PaymentTerm), documentSettings.PaymentTerms);
    public TextItem PaymentDays => paymentDays = GetDocumentText(Section.Documents,
        PlaceType.DocumentDetails, nameof(PaymentDays), documentSettings.PaymentDays);
    public TextItem PaymentMethod => paymentMethod = GetDocumentText(Section.Documents,
        PlaceType.DocumentDetails, nameof(PaymentMethod), documentSettings.PaymentMethod);
    public TextItem Salesperson => salesperson =
        GetDocumentText(Section.Documents, PlaceType.DocumentDetails, nameof(Salesperson),
            documentSettings.Salesman);
    /// <summary>
    /// The resource key here is a literal, not nameof, so it stays fixed if the property is renamed
    /// and must match the key in DocumentResources exactly as written.
    /// </summary>
    public TextItem RowNumberColumn => rowNumberColumn =
        GetDocumentText(Section.Documents, PlaceType.Column, "RowNumerColumn",
            documentSettings.RowNumberColumn);
    public TextItem CodeColumn => codeColumn =
        GetDocumentText(Section.Documents, PlaceType.Column, nameof(CodeColumn), documentSettings.CodeColumn);
    public TextItem ItemsColumn => itemsColumn =
        GetDocumentText(Section.Documents, PlaceType.Column, nameof(ItemsColumn), documentSettings.ItemsColumn);

    public TextItem QuantityColumn => quantityColumn =
        GetDocumentText(Section.Documents, PlaceType.Column, nameof(QuantityColumn), documentSettings.QuantityColumn);

    public TextItem UnitOfMeasureColumn => unitOfMeasureColumn = GetDocumentText(Section.Documents,
        PlaceType.Column, nameof(UnitOfMeasureColumn), documentSettings.UnitsOfMeasureColumn);
    
    public TextItem UnitPriceColumn => unitPriceColumn = GetDocumentText(Section.Documents,
        PlaceType.Column, nameof(UnitPriceColumn), documentSettings.UnitPriceColumn);

    public TextItem DiscountColumn => discountColumn = GetDocumentText(Section.Documents,
        PlaceType.Column, nameof(DiscountColumn), documentSettings.DiscountColumn);
    
    public TextItem SubtotalColumn => subtotalColumn = GetDocumentText(Section.Documents,
        PlaceType.Column, nameof(SubtotalColumn), documentSettings.SubtotalColumn);

    /// <summary>
    /// TaxRateColumn is marked single-tax, while the percent, amount, Tax2 and Tax3 columns are
    /// marked multiple-tax; the flag is set on every read because each read returns a fresh item.
    /// </summary>
    public TextItem TaxRateColumn
    {
        get
        {
            taxRateColumn = GetDocumentText(Section.Documents,
                PlaceType.Column, nameof(TaxRateColumn), documentSettings.TaxRateColumn);
            // A caller that changes MultipleTax on the returned item keeps that change only until
            // the next read, which resets it to false.
            taxRateColumn.MultipleTax = false;
            return taxRateColumn;
        }
    }

    public TextItem TaxAmountColumn => taxAmountColumn = GetDocumentText(Section.Documents,
        PlaceType.Column, nameof(TaxAmountColumn), documentSettings.TaxAmountColumn);

    public TextItem PercentColumn
    {
        get
        {
            percentColumn = GetDocumentText(Section.Documents,
                PlaceType.Column, nameof(PercentColumn), documentSettings.PercentColumn);
            percentColumn.MultipleTax = true;
            return percentColumn;
        }
    }

    public TextItem AmountColumn
    {
        get
        {
            amountColumn =
                GetDocumentText(Section.Documents, PlaceType.Column, nameof(AmountColumn), documentSettings.AmountColumn);
            amountColumn.MultipleTax = true;
            return amountColumn;
        }
    }

    public TextItem Tax2Column
    {
        get
        {
            tax2Column =
                GetDocumentText(Section.Documents, PlaceType.Column, nameof(Tax2Column), documentSettings.Tax2Column);
            tax2Column.MultipleTax = true;
            return tax2Column;
        }
    }

    public TextItem Tax3Column
    {
        get
        {
            tax3Column =
                GetDocumentText(Section.Documents, PlaceType.Column, nameof(Tax3Column), documentSettings.Tax3Column);
            tax3Column.MultipleTax = true;
            return tax3Column;
        }
    }

    public TextItem TotalAmountColumn => totalAmountColumn =
        GetDocumentText(Section.Documents, PlaceType.Column, nameof(TotalAmountColumn),
            documentSettings.TotalColumn);

    public TextItem AmountInWords => amountInWords =
        GetDocumentText(Section.Documents, PlaceType.Summary, nameof(AmountInWords),
            documentSettings.AmountInWords);

    public TextItem SubtotalSummary =>
        subtotalSummary = GetDocumentText(Section.Documents, PlaceType.Summary, nameof(SubtotalSummary),
            documentSettings.SubtotalInSummary);

    public TextItem TotalSummary => totalSummary = GetDocumentText(Section.Documents, PlaceType.Summary,
                nameof(TotalSummary), documentSettings.TotalInSummary);

    /// <summary>
    /// Uses the literal key "TotalDue" rather than the property name and stores the item in
    /// totalDueInSummary, which SaveTextOnDocuments writes to TotalDueInSummary.
    /// </summary>
    public TextItem TotalDueSummary => totalDueInSummary = GetDocumentText(Section.Documents,
            PlaceType.Summary, "TotalDue", documentSettings.TotalDueInSummary);

    public TextItem Paid => paid =
        GetDocumentText(Section.Documents, PlaceType.Summary, nameof(Paid), documentSettings.PaidFieldName);
    public TextItem BalanceDue => balanceDue = GetDocumentText(Section.Documents, PlaceType.Summary,
        nameof(BalanceDue), documentSettings.BalanceDue);

    public TextItem PreviousBalance => previousBalance = GetDocumentText(Section.Documents,
        PlaceType.Summary, nameof(PreviousBalance), documentSettings.PreviousBalance);

    /// <summary>
    /// Virtual, so a derived class may replace this item; an override must still assign
    /// customerTaxNumber, because SaveTextOnDocuments reads the field, not the property.
    /// </summary>
    public virtual TextItem CustomerTaxNumber => customerTaxNumber = GetDocumentText(Section.Documents,
        PlaceType.DocumentDetails, nameof(CustomerTaxNumber), documentSettings.CustomerTaxNumber);
    
    public virtual TextItem CustomerMobile => customerMobile = GetDocumentText(Section.Documents,
        PlaceType.DocumentDetails, nameof(CustomerMobile), documentSettings.CustomerMobile);

    /// <summary>
    /// In this class the four document properties return their fields unchanged, and those fields
    /// stay null until a derived override assigns them. A plain DocumentText therefore has no
    /// title, number, date or purchase-order item.
    /// </summary>
    public virtual TextItem DocumentTitle => documentTitle;

    public virtual TextItem DocumentNumber => documentNumber;

    public virtual TextItem DocumentDate => documentDate;

    public virtual TextItem PurchaseOrder => purchaseOrder;

    /// <summary>
    /// The bank items use Section.BankAccount instead of Section.Documents and are saved separately
    /// by SaveBankAccountText.
    /// </summary>
    public TextItem BankMessage => bankMessage =
        GetDocumentText(Section.BankAccount, PlaceType.Summary, nameof(BankMessage),
            documentSettings.BankText);

    public TextItem BankName => bankName = GetDocumentText(Section.BankAccount, PlaceType.Summary, nameof(BankName), documentSettings.BankName);

    /// <summary>
    /// The key "AccountName" is a literal, and the backing field is named bankAccontName as it
    /// stands; SaveBankAccountText writes it to AccountName.
    /// </summary>
    public TextItem BankAccountName => bankAccontName = GetDocumentText(Section.BankAccount,
        PlaceType.Summary, "AccountName", documentSettings.AccountName);

    public TextItem SortCode => sortCode = GetDocumentText(Section.BankAccount,
        PlaceType.Summary, nameof(SortCode), documentSettings.SortCode);

    public TextItem BankAccountNumber => bankAccountNumber = GetDocumentText(Section.BankAccount,
        PlaceType.Summary, "AccountNumber", documentSettings.AccountNumber);

    /// <summary>
    /// Copies CustomName from the backing fields, so each property must have been read at least
    /// once, for example by building Items, or the field is null and the copy throws.
    /// </summary>
    public void SaveTextOnDocuments()
    {
        // Only the 31 shared non-bank items are written here; bank labels go through
        // SaveBankAccountText, and the four document-specific labels through the derived
        // SaveDocumentText.
        documentSettings.BillingAddressName = billingAddress.CustomName;
        documentSettings.ShippingAddressName = shippingAddress.CustomName;
        documentSettings.DueDateName = dueDate.CustomName;
        documentSettings.PaymentTerms = paymentTerm.CustomName;
        documentSettings.PaymentDays = paymentDays.CustomName;
        documentSettings.PaymentMethod = paymentMethod.CustomName;
        documentSettings.Salesman = salesperson.CustomName;
        documentSettings.ItemsColumn = itemsColumn.CustomName;
        documentSettings.CodeColumn = codeColumn.CustomName;
        documentSettings.QuantityColumn = quantityColumn.CustomName;
        documentSettings.UnitsOfMeasureColumn = unitOfMeasureColumn.CustomName;
        documentSettings.UnitPriceColumn = unitPriceColumn.CustomName;
        documentSettings.DiscountColumn = discountColumn.CustomName;
        documentSettings.TaxRateColumn = taxRateColumn.CustomName;
        documentSettings.TaxAmountColumn = taxAmountColumn.CustomName;
        documentSettings.Tax2Column = tax2Column.CustomName;
        documentSettings.Tax3Column = tax3Column.CustomName;
        documentSettings.PercentColumn = percentColumn.CustomName;
        documentSettings.AmountColumn = amountColumn.CustomName;
        documentSettings.SubtotalColumn = subtotalColumn.CustomName;
        documentSettings.TotalColumn = totalAmountColumn.CustomName;
        documentSettings.SubtotalInSummary = subtotalSummary.CustomName;
        documentSettings.TotalInSummary = totalSummary.CustomName;
        documentSettings.TotalDueInSummary = totalDueInSummary.CustomName;
        documentSettings.PaidFieldName = paid.CustomName;
        documentSettings.BalanceDue = balanceDue.CustomName;
        documentSettings.PreviousBalance = previousBalance.CustomName;
        documentSettings.RowNumberColumn = rowNumberColumn.CustomName;
        documentSettings.AmountInWords = amountInWords.CustomName;
        documentSettings.CustomerTaxNumber = customerTaxNumber.CustomName;
        documentSettings.CustomerMobile = customerMobile.CustomName;
    }

    public void SaveBankAccountText()
    {
        // Like SaveTextOnDocuments, this needs all five bank fields set, which happens when Items
        // is first built or when each bank property is read.
        documentSettings.BankText = bankMessage.CustomName;
        documentSettings.BankName = bankName.CustomName;
        documentSettings.AccountName = bankAccontName.CustomName;
        documentSettings.SortCode = sortCode.CustomName;
        documentSettings.AccountNumber = bankAccountNumber.CustomName;
    }
}
