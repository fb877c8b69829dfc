/*
 * Registers the application's services with the Ninject kernel. Bindings without a scope are
 * transient by Ninject's default, so each request creates a new object. The mapper, column
 * settings, product collection and query repository are kept as single shared instances. Some
 * interfaces have several implementations, told apart by binding names or by a condition. Two
 * bindings use factory methods that read other services from the kernel when they are resolved.
 */
using AutoMapper;
using DrabeNia.Abstract;
using DrabeNia.Automapper;
using DrabeNia.Common;
using DrabeNia.Data;
using DrabeNia.ImportExport;
using DrabeNia.ImportExport.ViewModel;
using DrabeNia.Modules.Products;
using DrabeNia.Modules.Products.ViewModel;
using DrabeNia.Modules.Purchases;
using DrabeNia.Modules.Sales;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Settings.DocumentMessages;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print;
using DrabeNia.Services;
using Ninject;
using Ninject.Modules;

namespace DrabeNia.Infrastructure.IoC.Modules;

public class MainModule : NinjectModule
{
    public override void Load()
    {
        Bind<IMapper>().ToMethod(AutoMapper)
            .InSingletonScope();

        // ToConstant hands out the existing ColumnsSettings.Instance object rather than having the
        // kernel create one.
        Bind<IColumnsSettings>()
            .ToConstant(ColumnsSettings.Instance)
            .InSingletonScope();

        Bind<IProductCollection>().To<ProductCollection>()
            .InSingletonScope();

        Bind<IExportImportProducts>().To<ImportProducts>();
        Bind<IExportImportCustomers>().To<ImportCustomers>();
        Bind<IExport>().To<Export>();

        // The When condition is evaluated on each request, so this binding applies only while
        // UseStockControl is on at that moment.
        Bind<ProductViewModel>()
            .To<ProductStockControlViewModel>()
            .When(s => SettingsFactory.Instance.Configuration.UseStockControl);

        // No scope is set, so the tax setting is read again each time an ITaxMethod is resolved.
        Bind<ITaxMethod>().ToMethod(TaxMethod);

        // Both ISaveSale bindings are named, so a request must give SaveEdit or SaveNew to get one
        // of them.
        Bind<ISaveSale>()
            .To<SaveEditSale>()
            .Named("SaveEdit");

        Bind<ISaveSale>()
            .To<SaveNewSale>()
            .Named("SaveNew");

        Bind<ISavePurchase>()
            .To<SavePurchase>();

        Bind<IDrawTable>().To<DrawTable>();
        Bind<IPrintDocument>().To<PrintDocument>();
        Bind<IPrintService>().To<PrintService>();

        Bind<IDocumentMessage>()
            .To<StatementTopMessage>()
            .Named("StatementTopMessage");

        Bind<IDocumentMessage>()
            .To<StatementBottomMessage>()
            .Named("StatementBottomMessage");

        Bind<ISendEmail>().To<EmailSender>();

        // One binding serves both interfaces; being transient, each request still gets its own
        // DocumentText.
        Bind<ITextOnDocument, IBankAccountText>().To<DocumentText>();

        Bind<IInvoiceText>()
            .To<InvoiceText>()
            .Named("InvoiceText");

        Bind<IQuotationText>()
            .To<QuotationText>()
            .Named("QuotationText");

        Bind<IProformaText>()
            .To<ProformaText>()
            .Named("ProformaText");

        Bind<ICreditInvoiceText>()
            .To<CreditInvoiceText>()
            .Named("CreditInvoiceText");

        Bind<IReceiptText>()
            .To<ReceiptText>()
            .Named("ReceiptText");

        Bind<IPackingSlipText>().To<PackingSlipText>();
        Bind<IStatementText>().To<StatementText>();
        Bind<IPurchaseInvoiceText>().To<PurchaseInvoiceText>();

        Bind<IUiService>().To<UiService>();
        
        Bind<IQuerryRepository>().To<QuerryRepository>().InSingletonScope();
    }

    /// <summary>
    /// The repository is taken from the kernel when the mapper is first requested; because that
    /// binding is a singleton, the map is built once.
    /// </summary>
    private AutoMapper.IMapper AutoMapper(Ninject.Activation.IContext context) => AutomapBootstrap.InitalizeMap(
        context.Kernel.Get<IRepository>());

    /// <summary>
    /// Picks inclusive or exclusive tax from Configuration.InclusiveTax and passes the same
    /// settings object to the chosen class.
    /// </summary>
    private ITaxMethod TaxMethod(Ninject.Activation.IContext context)
    {
        var settings = context.Kernel.Get<ISettings>();
        if (settings.Configuration.InclusiveTax)
        {
            return new InclusiveTaxMethod(settings);
        }

        return new ExclusiveTaxMethod(settings);
    }
}
