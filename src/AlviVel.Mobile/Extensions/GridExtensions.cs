using System;
using Xamarin.Forms;

namespace AlviVel.Mobile.Extensions
{
    public static class GridExtensions
    {
        /// <summary>
        /// Puts a child into a grid
        /// </summary>
        /// <param name="grid">Grid</param>
        /// <param name="view">Child</param>
        /// <param name="row">Row</param>
        /// <param name="column">Column</param>
        /// <param name="rowspan">Row span (if greater 1)</param>
        /// <param name="columnspan">Column span (if greater 1)</param>
        public static void AddChild(this Grid grid, View view, int row, int column, int rowspan = 1, int columnspan = 1)
        {
            if (row < 0)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (column < 0)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            if (rowspan <= 0)
            {
                throw new ArgumentOutOfRangeException("rowspan");
            }
            if (columnspan <= 0)
            {
                throw new ArgumentOutOfRangeException("columnspan");
            }
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            Grid.SetRow(view, row);
            Grid.SetRowSpan(view, rowspan);
            Grid.SetColumn(view, column);
            Grid.SetColumnSpan(view, columnspan);

            grid.Children.Add(view);
        }
    }
}
