using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

namespace JcControl {
    /// <summary>
    /// ListView with a gradient header; a column click sorts by that column through its
    /// ListViewItemComparer, a second click on the same column reverses the order.
    /// </summary>
    public class JcListView : ListView {

        #region Private Variables

        private Color _headerBeginColor = Color.White;
        private Color _headerEndColor = Color.LightGray;
        private Color _headerSplitterColor = Color.Gray;

        #endregion

        #region Public Properties

        public Color HeaderBeginColor {
            get { return _headerBeginColor; }
            set { _headerBeginColor = value; Invalidate(); }
        }

        public Color HeaderEndColor {
            get { return _headerEndColor; }
            set { _headerEndColor = value; Invalidate(); }
        }

        public Color HeaderSplitterColor {
            get { return _headerSplitterColor; }
            set { _headerSplitterColor = value; Invalidate(); }
        }

        /// <summary>
        /// Most items selected at once; 0 for no limit
        /// </summary>
        public int SelectLimit { get; set; }

        /// <summary>
        /// Past SelectLimit: true drops the earliest selected item, false refuses the new one
        /// </summary>
        public bool SelectOverflow { get; set; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// This runs only while OwnerDraw is set. A zero-sized header is skipped because
        /// LinearGradientBrush throws on it. The text is inset 4 pixels on each side. Only Right
        /// alignment is honoured, and any other alignment draws left.
        /// </summary>
        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e) {
            Rectangle rect = e.Bounds;
            if (rect.Width > 0 && rect.Height > 0) {
                using (Brush brush = new LinearGradientBrush(rect, _headerBeginColor, _headerEndColor, LinearGradientMode.Vertical)) {
                    e.Graphics.FillRectangle(brush, rect);
                }
                using (Pen pen = new Pen(_headerSplitterColor)) {
                    e.Graphics.DrawLine(pen, rect.Right - 1, rect.Top + 2, rect.Right - 1, rect.Bottom - 3);
                }
                TextRenderer.DrawText(e.Graphics, e.Header.Text, Font, new Rectangle(rect.X + 4, rect.Y, rect.Width - 8, rect.Height), ForeColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis |
                    (e.Header.TextAlign == HorizontalAlignment.Right ? TextFormatFlags.Right : TextFormatFlags.Left));
            }
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e) {
            // Only headers are custom drawn. Items and sub-items are left to the system.
            e.DrawDefault = true;
            base.OnDrawItem(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e) {
            e.DrawDefault = true;
            base.OnDrawSubItem(e);
        }

        protected override void OnColumnClick(ColumnClickEventArgs e) {
            // Clicking sorts only when ListViewItemSorter is a ListViewItemComparer. A click on
            // the same column flips the order, and a new column starts ascending.
            ListViewItemComparer comparer = ListViewItemSorter as ListViewItemComparer;
            if (comparer != null) {
                if (comparer.Column == e.Column) {
                    comparer.Order = comparer.Order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
                }
                else {
                    comparer.Column = e.Column;
                    comparer.Order = SortOrder.Ascending;
                }
                // Changing the comparer's properties does not reorder the items, so Sort is
                // called.
                Sort();
            }
            base.OnColumnClick(e);
        }

        protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e) {
            // This runs after the change, so Count already includes the new item.
            if (SelectLimit > 0 && e.IsSelected && SelectedItems.Count > SelectLimit) {
                if (SelectOverflow) {
                    // SelectedItems is in list order, so the first other item in the list is
                    // dropped. Deselecting it raises this event again with IsSelected false, which
                    // passes the check.
                    foreach (ListViewItem item in SelectedItems) {
                        if (item != e.Item) {
                            item.Selected = false;
                            break;
                        }
                    }
                }
                else {
                    // This refuses the new item by deselecting it again.
                    e.Item.Selected = false;
                }
            }
            base.OnItemSelectionChanged(e);
        }

        #endregion
    }

    /// <summary>
    /// Orders ListView items by one column: by the member of the item's Tag named by the column's
    /// Tag (compared as a value), else by the sub-item text.
    /// </summary>
    public class ListViewItemComparer : IComparer {

        private readonly ListView _listView;

        public int Column { get; set; }
        public SortOrder Order { get; set; }

        public ListViewItemComparer(int column, SortOrder order, ListView listView) {
            Column = column;
            Order = order;
            _listView = listView;
        }

        public int Compare(object x, object y) {
            ListViewItem a = (ListViewItem)x;
            ListViewItem b = (ListViewItem)y;
            int result;
            // The column's Tag names a member of each item's Tag. A column beyond Columns, or a
            // Tag that is not a string, falls back to text.
            string member = Column < _listView.Columns.Count ? _listView.Columns[Column].Tag as string : null;
            IComparable valueA = GetMember(a.Tag, member) as IComparable;
            object valueB = GetMember(b.Tag, member);
            // Values are compared only when both are found and the first is IComparable. Otherwise
            // the current-culture text decides.
            if (valueA != null && valueB != null) {
                result = valueA.CompareTo(valueB);
            }
            else {
                result = String.Compare(GetText(a), GetText(b), StringComparison.CurrentCulture);
            }
            // Descending negates the result, so ties stay 0.
            return Order == SortOrder.Descending ? -result : result;
        }

        /// <summary>
        /// A public field of the name is tried before a public property.
        /// </summary>
        private static object GetMember(object tag, string member) {
            if (tag == null || member == null) {
                return null;
            }
            FieldInfo field = tag.GetType().GetField(member);
            if (field != null) {
                return field.GetValue(tag);
            }
            PropertyInfo property = tag.GetType().GetProperty(member);
            return property == null ? null : property.GetValue(tag, null);
        }

        private string GetText(ListViewItem item) {
            // A column beyond the item's sub-items compares as empty text.
            return Column < item.SubItems.Count ? item.SubItems[Column].Text : string.Empty;
        }
    }
}
