/*
 * Registers the repository implementations with the Ninject kernel, each as a singleton, so every
 * consumer resolving one of these interfaces shares one instance per kernel. The first fourteen
 * interfaces are bound unconditionally. The last three are bound only when the kernel has no
 * binding for them yet, so a module loaded before this one can supply its own implementation.
 */
using System.Linq;
using Ninject.Modules;
using DrabeNia.Data.Repository;
using DrabeNia.Domain.Concrete;

namespace DrabeNia.Infrastructure.IoC.Modules
{
    public class DomainModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IProductRepository>().To<XmlProductRepository>().InSingletonScope();
            Bind<IRepository>().To<XmlRepository>().InSingletonScope();
            Bind<ISaleRepository>().To<XmlSaleRepository>().InSingletonScope();
            Bind<ISaleDetailRepository>().To<XmlSaleDetailRepository>().InSingletonScope();
            Bind<IAddressRepository>().To<XmlAddressRepository>().InSingletonScope();
            Bind<ISalePaymentRepository>().To<XmlPaymentRepository>().InSingletonScope();
            Bind<ISalesmanRepository>().To<XmlSalesmenRepository>().InSingletonScope();
            Bind<ICustomerRepository>().To<XmlCustomerRepository>().InSingletonScope();
            Bind<ICategoryRepository>().To<XmlCategoryRepository>().InSingletonScope();
            Bind<ISupplierRepository>().To<XmlSupplierRepository>().InSingletonScope();
            Bind<IPurchaseRepository>().To<XmlPurchaseRepository>().InSingletonScope();
            Bind<IPurchaseDetailRepository>().To<XmlPurchaseDetailRepository>().InSingletonScope();
            Bind<IPurchasePaymentRepository>().To<XmlPurchasePaymentRepository>().InSingletonScope();
            Bind<IExpenseRepository>().To<XmlExpenseRepository>().InSingletonScope();
            // Ninject fails to resolve a service that has more than one matching binding, so
            // checking first keeps a single binding for it. Which implementation wins depends on
            // the modules the kernel has already loaded when Load runs.
            if (!Kernel.GetBindings(typeof(ITaxRateRepository)).Any())
                Bind<ITaxRateRepository>().To<XmlTaxRateRepository>().InSingletonScope();
            if (!Kernel.GetBindings(typeof(IPaymentMethodRepository)).Any())
                Bind<IPaymentMethodRepository>().To<XmlPaymentMethodRepository>().InSingletonScope();
            if (!Kernel.GetBindings(typeof(ICustomFeeRepository)).Any())
                Bind<ICustomFeeRepository>().To<XmlCustomFeeRepository>().InSingletonScope();
        }
    }
}
