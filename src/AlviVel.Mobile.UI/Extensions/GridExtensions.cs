/*
 * Places a view in a grid in one call: it checks the position and spans, sets the row, column and
 * span attached properties on the view, then adds it to the grid's children.
 */
using System;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Extensions
{
    public static class GridExtensions
    {
        public static void AddChild(this Grid grid,
            View view,
            int row,
            int column,
            int rowspan = 1,
            int columnspan = 1)
        {
            // All checks run before anything is set, so a bad argument leaves both the view and
            // the grid untouched.
            if (row < 0) throw new ArgumentOutOfRangeException(nameof(row));
            if (column < 0) throw new ArgumentOutOfRangeException(nameof(column));
            if (rowspan <= 0) throw new ArgumentOutOfRangeException(nameof(rowspan));
            if (columnspan <= 0) throw new ArgumentOutOfRangeException(nameof(columnspan));

            if (view == null) throw new ArgumentNullException(nameof(view));

            Grid.SetRow(view, row);
            Grid.SetRowSpan(view, rowspan);
            Grid.SetColumn(view, column);
            Grid.SetColumnSpan(view, columnspan);
            grid.Children.Add(view);
        }
    }
}
