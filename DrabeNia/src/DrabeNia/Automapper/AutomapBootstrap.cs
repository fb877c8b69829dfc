/*
 * Sets up AutoMapper's static mapper with ten model profiles, passing the given repository to the
 * seven profiles whose constructors take it, and returns the static Mapper.Instance built from
 * that configuration.
 */
using AutoMapper;
using DrabeNia.Data;
using DrabeNia.MapperBootstrap.Profiles;

namespace DrabeNia.Automapper
{
    public class AutomapBootstrap
    {
        public static IMapper InitalizeMap(IRepository repository)
        {
            Mapper.Initialize(cfg =>
            {
                cfg.AddProfile(new BusinessModelProfile());
                cfg.AddProfile(new CategoryModelProfile());
                cfg.AddProfile(new CustomerModelProfile(repository));
                cfg.AddProfile(new PrintDocumentModelProfile(repository));
                cfg.AddProfile(new ProductModelProfile(repository));
                cfg.AddProfile(new PurchaseModelProfile(repository));
                cfg.AddProfile(new SaleModelProfile(repository));
                cfg.AddProfile(new SaleItemModelProfile());
                cfg.AddProfile(new PurchaseItemModelProfile());
                cfg.AddProfile(new ExpenseModelProfile(repository));
            });

            // The returned IMapper is the static instance, so code that holds this value and code
            // that uses Mapper statically share one configuration.
            return Mapper.Instance;
        }
    }
}
