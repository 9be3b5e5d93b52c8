/*
 * Indents a TreeViewItem in proportion to how deeply it is nested. The converter multiplies Length
 * by the depth that GetDepth finds by walking up the visual tree. GetParent skips visuals that are
 * not tree items until it reaches an item or the TreeView.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BoxMegaGUI.Converters
{
    public class LeftMarginMultiplierConverter : IValueConverter
    {
        public double Length { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var item = value as TreeViewItem;
            if (item == null)
                return new Thickness(0);

            // Example: with Length 19, an item two levels below a root item gets depth 2 and a
            // left margin of 38; root items get 0.
            return new Thickness(Length * item.GetDepth(), 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public static class TreeViewItemExtensions
    {
        public static int GetDepth(this TreeViewItem item)
        {
            TreeViewItem parent;
            // The loop body returns at once, so it runs at most once; the recursion adds one for
            // each ancestor TreeViewItem.
            while ((parent = GetParent(item)) != null)
                return GetDepth(parent) + 1;
            return 0;
        }

        private static TreeViewItem GetParent(TreeViewItem item)
        {
            var parent = System.Windows.Media.VisualTreeHelper.GetParent(item);
            while (!(parent is TreeViewItem || parent is TreeView)) parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            return parent as TreeViewItem;
        }
    }
}
