using System.Windows;

namespace Bradetix.ProfileEditor
{
    /// <summary>
    /// Provides extensions methods for the FrameworkElement
    /// </summary>
    public static class FrameworkElementExtensions
    {
        /// <summary>
        /// Finds the resource by traversing the parent item tree
        /// </summary>
        /// <param name="element">The frameworkelement</param>
        /// <param name="resourceKey">The key to find</param>
        /// <returns>An object or null</returns>
        public static object FindResource(this FrameworkElement element, object resourceKey)
        {
            // The nearest dictionary wins: an element's own resources shadow its parents', and the
            // application's are tried only when no ancestor holds the key. A key stored with a
            // null value counts as missing.
            for (FrameworkElement current = element; current != null; current = current.Parent as FrameworkElement)
            {
                object found = current.Resources[resourceKey];

                if (found != null)
                    return found;
            }
            return Application.Current.Resources[resourceKey];
        }

        /// <summary>
        /// Finds the resource by traversing the parent item tree
        /// </summary>
        /// <typeparam name="T">The type to cast the resource</typeparam>
        /// <param name="element">the framework element</param>
        /// <param name="resourceKey">The key to find</param>
        /// <returns>An object or null</returns>
        public static T FindResource<T>(this FrameworkElement element, object resourceKey)
        {
            object resource = FindResource(element, resourceKey);

            if (resource is T)
                return (T)resource;

            // A missing key and a resource of another type both give default(T), so callers cannot
            // tell them apart.
            return default(T);
        }
    }
}
