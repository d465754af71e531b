using System;
using System.Windows;
using System.Windows.Media;

namespace GALRENIA.Modules.ControlsAndUtilities.Utilities
{
    public static class LogicalTree
    {
        // This example walks up the visual tree whilst it finds nodes
        // that aren't present in the logical tree.
        public static DependencyObject FindClosestLogicalAncestor(DependencyObject initial)
        {
            DependencyObject current = initial;
            DependencyObject found = initial;

            while (current != null)
            {
                // .. find the Control object that is the closest logical
                // parent or owner of this visual child:

                var logical = LogicalTreeHelper.GetParent(current);
                if (logical != null)
                {
                    // found!
                    found = current;
                    break;
                }

                // Moves up only visually; a non-visual element such as a content element makes
                // this call throw.
                current = VisualTreeHelper.GetParent(current);
            }

            // if found != initial, then we effectively stepped up
            // from the clicked element 'initial' to some visual /child/ that is a logical FrameworkElement:

            return found;
        }

        // This example walks up the logical tree as high as possible to find 
        // the root of the logical tree:
        public static DependencyObject FindLogicalTreeRoot(DependencyObject initial)
        {
            DependencyObject current = initial;
            DependencyObject found = initial;

            while (current != null)
            {
                found = current;
                current = LogicalTreeHelper.GetParent(current);
            }

            return found;
        }

        /// <summary>
        /// Prints current and then its logical children depth first, each one level deeper; the
        /// element equal to initial is marked.
        /// </summary>
        public static void DoDump(object current, object initial, int indentLevel)
        {
            DumpElement(current, current == initial, indentLevel);
            var currentDepObj = current as DependencyObject;
            // Logical children can be plain objects such as strings, which are printed but not
            // walked.
            if (currentDepObj != null)
            {
                foreach (object child in LogicalTreeHelper.GetChildren(currentDepObj))
                {
                    DoDump(child, initial, indentLevel + 1);
                }
            }
        }

        // Used by the class methods:

        public static void DumpElement(object elem, bool isInitialElement, int indentLevel)
        {
            // Indent is one space per level, so level 3 prints as "   3) Button".
            string indent = new string(' ', indentLevel);
            string name = elem != null ? elem.GetType().Name : "(null)";
            string s = String.Format("{0}{1}) {2}", indent, indentLevel, name);

            if (isInitialElement)
            {
                s += " [YOU CLICKED HERE]";
            }

            Console.WriteLine(s);
        }
    }
}
