/// <summary>
/// Declares the program's plain enums: document sections, item change states, print templates,
/// calendar choices, stock direction, numbering schemes, dialog answers, placement kinds, costing
/// methods and report grouping.
/// </summary>
public enum Section
    {
        /// <summary>
        /// Members without explicit values are numbered from 0 in declaration order, so inserting
        /// one shifts the numbers of all members after it.
        /// </summary>
        Documents,
        Invoice,
        Quotation,
        Proforma,
        PackingSlip,
        Statement,
        BankAccount,
        CreditInvoice,
        PurchaseInvoice,
        Receipt
    }

    public enum ItemState
    {
        Added,
        Changed,
        Removed,
        Unchanged
    }

    public enum PrintTemplate
    {
        /// <summary>
        /// Values start at 1, so a default 0 matches no template.
        /// </summary>
        PrintTemplate1 = 1,
        PrintTemplate2 = 2,
        PrintTemplate3 = 3,
        PrintTemplate4 = 4,
        PrintTemplate5 = 5,
        Statement = 6,
        PackingSlip = 7,
        Report = 8,
        External = 9
    }

    public enum CalendarType
    {
        Default,
        Gregorian,
        Hijri
    }

    public enum StockState
    {
        Add = 0,
        Subtract = 1
    }

    public enum Numeration
    {
        Number,
        Year,
        YearMonth,
        YearMonthDay,
        YearDayMonth
    }

    public enum DialogResult
    {
        /// <summary>
        /// Undefined is 0, which is also the value of an unset field.
        /// </summary>
        Undefined = 0,
        Yes = 1,
        No = 2
    }

    public enum PlaceType
    {
        Address,
        Title,
        DocumentDetails,
        Column,
        Summary
    }

    public enum CostingMethods
    {
        /// <summary>
        /// Values start at 1, so a default 0 matches no costing method.
        /// </summary>
        Manual = 1,
        MovingAverage = 2,
        LastPurchase = 3
    }

    public enum GroupByReport
    {
        NoGropuing,
        Month,
        Quarter
    }
