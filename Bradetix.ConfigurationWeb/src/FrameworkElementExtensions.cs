/*
 * Looks up a resource by key, first in the element's own resources, then in each ancestor reached
 * through Parent, and last in the application's resources. The generic overload adds a type check
 * on the result.
 */
using System.Windows;

namespace Bradetix.ConfigurationWeb
{
    public static class FrameworkElementExtensions
    {
        public static object FindResource(this FrameworkElement element, object resourceKey)
        {
            // The walk stops at the first Parent that is not a FrameworkElement, and lookup then
            // moves to the application.
            for (FrameworkElement current = element; current != null; current = current.Parent as FrameworkElement)
            {
                object resource = current.Resources[resourceKey];
                if (resource != null)
                {
                    return resource;
                }                
            }
            return Application.Current.Resources[resourceKey];
        }

        public static T FindResource<T>(this FrameworkElement element, object resourceKey)
        {
            object resource = element.FindResource(resourceKey);
            if (resource is T)
            {
                return (T)resource;
            }
            else
            {
                // A resource of the wrong type gives default(T), null or zero, the same as a
                // missing resource, so callers cannot tell the two apart.
                return default(T);
            }
        }
    }
}
