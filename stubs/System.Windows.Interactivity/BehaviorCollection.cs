// Stand-in for System.Windows.Interactivity's BehaviorCollection: only the members DrabeNia uses.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// The behaviors of one object: each is attached to that object when added and detached when removed.
    /// </summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private readonly List<Behavior> attached = new List<Behavior>();

        internal BehaviorCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == AssociatedObject)
            {
                return;
            }

            if (AssociatedObject != null)
            {
                throw new InvalidOperationException("The collection is already attached to another object.");
            }

            AssociatedObject = dependencyObject;
            Sync();
        }

        public void Detach()
        {
            foreach (var behavior in attached)
            {
                behavior.Detach();
            }

            attached.Clear();
            AssociatedObject = null;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Sync();
        }

        // Detaches the behaviors no longer in the collection and attaches the new ones.
        private void Sync()
        {
            foreach (var behavior in attached.Where(b => !Contains(b)).ToList())
            {
                behavior.Detach();
                attached.Remove(behavior);
            }

            if (AssociatedObject == null)
            {
                return;
            }

            foreach (var behavior in this.Where(b => !attached.Contains(b)).ToList())
            {
                behavior.Attach(AssociatedObject);
                attached.Add(behavior);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }
}
