/*
 * Declares resolving objects by type, by name, or with one or two named parameter values, and
 * loading Ninject modules.
 */
using Ninject.Modules;

namespace DrabeNia.Abstract
{
    public interface IViewModelLocator
    {
        T Get<T>();

        T Get<T>(string name);

        T Get<T>(string parameterName, object ob);

        T Get<T>(string parameter1Name, object ob, string parameter2Name, object ob2);

        void LoadModule<T>(T module) where T : NinjectModule;
    }
}
