/*
 * Registers the access-control view models with Ninject, each built fresh per request. The user
 * store is exposed by resolving the bound IRepository and returning its UserRepository each time
 * it is requested.
 */
using Ninject;
using Ninject.Modules;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.AccessControl.ViewModel;

namespace DrabeNia.Infrastructure.IoC.Modules
{
    public class AccessControlModule : NinjectModule
    {
        public override void Load()
        {
            Bind<UsersViewModel>().ToSelf();
            Bind<UserDetailsViewModel>().ToSelf();
            // UserDetailsViewModel takes the user store itself rather than the whole repository.
            Bind<IRepository<UserModel>>().ToMethod(context => context.Kernel.Get<IRepository>().UserRepository);
            Bind<LoginViewModel>().ToSelf();
            Bind<ChangePasswordViewModel>().ToSelf();
        }
    }
}
