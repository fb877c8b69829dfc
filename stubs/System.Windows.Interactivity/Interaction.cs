// Stand-in for System.Windows.Interactivity's Interaction: only the members DrabeNia uses.

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Holds the Behaviors attached property.
    /// </summary>
    public static class Interaction
    {
        // Registered under a different name so that XAML goes through GetBehaviors and adds to
        // the collection it returns, as with a read-only collection property.
        public static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        /// <summary>
        /// Returns the behaviors of the object, creating the collection and binding it to the object on first read.
        /// </summary>
        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, behaviors);
                behaviors.Attach(obj);
            }

            return behaviors;
        }
    }
}
