using System;
using System.Linq;
using Ninject;
using Ninject.Modules;
using System.Reflection;

namespace DrabeNia.Infrastructure.IoC
{
    /// <summary>
    /// The IoC Container
    /// </summary>
    public static class IoCKernel
    {
        /// <summary>
        /// The IoC Kernel
        /// </summary>
        static IKernel kernel;

        /// <summary>
        /// Constructs The IoC container from the given modules
        /// </summary>
        /// <param name="modules">Modules to laod</param>
        public static void Init(params NinjectModule[] modules)
        {
            if (kernel == null)
            {
                kernel = new StandardKernel(modules);
            }
        }

        /// <summary>
        /// Allows you to load Modules after the Init method for testing
        /// </summary>
        /// <param name="module">Module to load</param>
        public static void LoadModule(NinjectModule module)
        {
            // Throws if Init has not been called, because the kernel is still null.
            kernel.Load(module);
        }

        /// <summary>
        /// Fetch implementation of Type
        /// </summary>
        /// <typeparam name="T">Map Id</typeparam>
        /// <returns>new of type T</returns>
        public static T Get<T>()
        {
            return kernel.Get<T>();
        }

        /// <summary>
        /// Named instance of type
        /// </summary>
        /// <typeparam name="T">type to fetch</typeparam>
        /// <param name="name">named instance</param>
        /// <returns>new of type T</returns>
        public static T Get<T>(string name)
        {
            return kernel.Get<T>(name);
        }

        /// <summary>
        /// Overloading for 1 constructor arg
        /// </summary>
        /// <typeparam name="T">Generic</typeparam>
        /// <param name="parameterName">Constructor arg name</param>
        /// <param name="ob">Constructor arg</param>
        /// <returns>new of type T</returns>
        public static T Get<T>(string parameterName, object ob)
        {
            // Ninject matches this to the constructor parameter by name, so renaming that
            // parameter breaks resolution at runtime without any compile error.
            Ninject.Parameters.ConstructorArgument parameter = new Ninject.Parameters.ConstructorArgument(parameterName, ob);
            return kernel.Get<T>(parameter);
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
        public static T Get<T>(string parameter1Name, object ob, string parameter2Name, object ob2)
        {
            // Both arguments are matched by name, so their order here does not matter.
            Ninject.Parameters.ConstructorArgument parameter = new Ninject.Parameters.ConstructorArgument(parameter1Name, ob);
            Ninject.Parameters.ConstructorArgument parameter2 = new Ninject.Parameters.ConstructorArgument(parameter2Name, ob2);

            return kernel.Get<T>(parameter, parameter2);
        }
    }
}
