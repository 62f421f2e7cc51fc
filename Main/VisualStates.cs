/*
 * Finds a named VisualStateGroup by taking a control's single visual child as its root and
 * matching group names ordinally, so case must agree.
 */
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Main {
    public static class VisualStates {

        public static VisualStateGroup TryGetVisualStateGroup(DependencyObject dependencyObject, string groupName) {
            var root = VisualStates.GetImplementationRoot(dependencyObject);
            if (null == root) {
                return null;
            }

            return (from @group in VisualStateManager.GetVisualStateGroups(root).OfType<VisualStateGroup>()
                where 0 == string.CompareOrdinal(groupName, @group.Name)
                select @group).FirstOrDefault();
        }

        public static FrameworkElement GetImplementationRoot(DependencyObject dependencyObject) {
            Debug.Assert(null != dependencyObject, "DependencyObject should not be null.");
            // Exactly one child is required: zero or several children, or a child that isn't a
            // FrameworkElement, give null.
            return (1 == VisualTreeHelper.GetChildrenCount(dependencyObject))
                ? VisualTreeHelper.GetChild(dependencyObject, 0) as FrameworkElement
                : null;
        }
    }
}
