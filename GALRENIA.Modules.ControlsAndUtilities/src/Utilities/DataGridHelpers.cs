/*
 * GetCell builds on GetRow, then searches the row's visual tree with the recursive FindVisualChild
 * for the DataGridCellsPresenter that owns the cells. At each level, a container missing because
 * of virtualization is handled by scrolling the grid to it and repeating the lookup once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace GALRENIA.Modules.ControlsAndUtilities.Utilities
{
    /// <summary>
    /// Finds the row and cell containers of a DataGrid, bringing them into view when they are
    /// not generated yet.
    /// </summary>
    public static class DataGridHelpers
    {
        public static DataGridRow GetRow(this DataGrid grid, int index)
        {
            DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);

            if (row == null)
            {
                // A virtualized row has no container until it is scrolled into view.
                grid.UpdateLayout();
                grid.ScrollIntoView(grid.Items[index]);
                // A second miss is not retried, so the returned row can still be null.
                row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            }

            return row;
        }

        public static DataGridCell GetCell(this DataGrid grid, int row, int column)
        {
            DataGridRow rowContainer = GetRow(grid, row);

            if (rowContainer == null)
            {
                return null;
            }

            DataGridCellsPresenter presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);

            if (presenter == null)
            {
                // A row whose template is not yet applied has no presenter in its visual tree;
                // applying the template creates one for the second search.
                rowContainer.ApplyTemplate();
                presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
            }

            DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);

            if (cell == null)
            {
                // Passing the column as well brings a horizontally virtualized column into view,
                // so its cell gets generated.
                grid.ScrollIntoView(rowContainer.Item, grid.Columns[column]);
                cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
            }

            return cell;
        }

        private static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // Depth-first: each child is tested before its own subtree, so the first match in
                // child order is returned.
                T found = child as T ?? FindVisualChild<T>(child);

                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
