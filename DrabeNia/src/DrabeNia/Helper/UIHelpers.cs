using System.Windows;
using System.Windows.Media;

namespace DrabeNia.Helper
{
    /// <summary>
    /// Visual tree look-ups for the document views.
    /// </summary>
    public static class UIHelpers
    {
        /// <summary>
        /// The first descendant of type T, or the first with the given name; null when none.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent, string childName = null) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is T found && (childName == null || (child as FrameworkElement)?.Name == childName))
                {
                    return found;
                }

                var result = FindChild<T>(child, childName);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// The element of type T at the point (relative to reference) or its nearest ancestor of
        /// that type; null when none.
        /// </summary>
        public static T TryFindFromPoint<T>(this UIElement reference, Point point) where T : DependencyObject
        {
            var element = reference.InputHitTest(point) as DependencyObject;

            while (element != null && !(element is T))
            {
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }

            return element as T;
        }
    }
}
