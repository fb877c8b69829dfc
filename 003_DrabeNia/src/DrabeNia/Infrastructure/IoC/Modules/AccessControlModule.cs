using Ninject.Modules;
using DrabeNia.Modules.AccessControl.ViewModel;

namespace DrabeNia.Infrastructure.IoC.Modules
{
    /// <summary>
    /// Transient bindings, so every request yields a new view model.
    /// </summary>
    public class AccessControlModule : NinjectModule
    {
        public override void Load()
        {
            Bind<UsersViewModel>().ToSelf();
            Bind<UserDetailsViewModel>().ToSelf();
            Bind<LoginViewModel>().ToSelf();
            Bind<ChangePasswordViewModel>().ToSelf();
        }
    }
}
