using System;
using System.Collections.Generic;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data.Model;
using DrabeNia.Services;
using Ninject.Modules;

namespace DrabeNia.Tests
{
    /// <summary>
    /// Stands for a dialog's window: records whether the view model closed it.
    /// </summary>
    /// <remarks>
    /// The message and dialog services cannot be faked here: their interfaces name WPF types,
    /// which do not load on Linux. Tests pass null for them on paths that do not show a message.
    /// </remarks>
    public class FakeWindow : ICurrentWindowService
    {
        public bool Closed { get; private set; }

        public void CloseWindow() => Closed = true;

        public object GetParent() => null;
    }

    /// <summary>
    /// The session's user and company, without the program's window.
    /// </summary>
    public class FakeSession : ISession
    {
        public UserModel CurrentUser { get; set; }
        public BusinessModel CurrentCompany { get; set; }
        public void AddExitEventHandler() { }
        public void ExitProgram() { }
        public void RestoreExitProgram() { }
        public void MainWindowTitle() { }
    }

    /// <summary>
    /// Hands out the objects a test gives it by type; any other type is built by Build, when a
    /// test sets it, or is null.
    /// </summary>
    public class FakeLocator : IViewModelLocator
    {
        public Dictionary<Type, object> Services { get; } = new Dictionary<Type, object>();
        public Func<Type, object> Build { get; set; } = type => null;

        public FakeLocator(params (Type type, object item)[] items)
        {
            foreach (var (type, item) in items) Services[type] = item;
        }

        public T Get<T>() => (T)Get(typeof(T));

        /// <summary>
        /// Builds a class through its only constructor from what this locator hands out.
        /// </summary>
        public object Construct(Type type)
        {
            var constructor = type.GetConstructors().Single();
            return constructor.Invoke(constructor.GetParameters().Select(p => Get(p.ParameterType)).ToArray());
        }

        private object Get(Type type) => Services.TryGetValue(type, out var service) ? service : Build(type);

        public T Get<T>(string name) => throw new NotSupportedException();
        public T Get<T>(string parameterName, object ob) => throw new NotSupportedException();
        public T Get<T>(string parameter1Name, object ob, string parameter2Name, object ob2) => throw new NotSupportedException();
        public void LoadModule<T>(T module) where T : NinjectModule => throw new NotSupportedException();
    }

    /// <summary>
    /// No wait cursor where there is no screen.
    /// </summary>
    public class FakeUiService : IUiService
    {
        public void WaitCursor() { }
    }
}
