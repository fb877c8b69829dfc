using DrabeNia.Abstract;
using Ninject.Modules;
using DrabeNia.Infrastructure.IoC;

namespace DrabeNia.Infrastructure
{
    /// <summary>
    /// Lets callers resolve view models through the static IoC kernel without referencing it
    /// directly.
    /// </summary>
    public class ViewModelLocator : IViewModelLocator
    {
        #region IViewModelLocator Members
        public T Get<T>()
        {
            
            return IoCKernel.Get<T>();
        }

        /// <summary>
        /// Passes one named constructor argument; the name has to match the constructor's parameter
        /// name exactly.
        /// </summary>
        public T Get<T>(string parameterName, object ob)
        {
            return IoCKernel.Get<T>(parameterName, ob);
        }

        /// <summary>
        /// Overloading for 2 constructor args
        /// </summary>
        /// <typeparam name="T">Generic</typeparam>
        /// <param name="parameter1Name">Constructor arg name</param>
        /// <param name="ob">Constructor arg</param>
        /// <param name="parameter2Name">Constructor arg name</param>
        /// <param name="ob2">Constructor arg</param>
        /// <returns>new of type T</returns>
        public T Get<T>(string parameter1Name, object ob, string parameter2Name, object ob2)
        {
            return IoCKernel.Get<T>(parameter1Name, ob, parameter2Name, ob2);
        }

        /// <summary>
        /// Loads a module into the running kernel, after Init has been called.
        /// </summary>
        public void LoadModule<T>(T module) where T : NinjectModule
        {
            IoCKernel.LoadModule(module);
        }

        /// <summary>
        /// Resolves the binding registered under the given name.
        /// </summary>
        public T Get<T>(string name)
        {
            return IoCKernel.Get<T>(name);
        }
        #endregion
    }
}
