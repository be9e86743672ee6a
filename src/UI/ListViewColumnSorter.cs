using System;
using System.Collections;
using System.Windows.Forms;

namespace FeedExpress.UI
{
    /// <summary>
    /// This class is an implementation of the 'IComparer' interface.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        /// <summary>
        /// Specifies the column to be sorted
        /// </summary>
        private int mColumnToSort;
        /// <summary>
        /// Column whose cell text is parsed as a date when sorting. It defaults to 0, so column 0
        /// is compared as a date unless this is set to another index.
        /// </summary>
        private int mDateColumn;
        /// <summary>
        /// Specifies the order in which to sort (i.e. 'Ascending').
        /// </summary>
        private SortOrder mSortOrder;

        /// <summary>
        /// Case Insensitive comparer object
        /// </summary>
        private CaseInsensitiveComparer mObjectCompare;

        /// <summary>
        /// Class constructor.  Initializes various elements
        /// </summary>
        public ListViewColumnSorter()
        {
            // Initialize the column to '0'
            mColumnToSort = 0;

            // Initialize the sort order to 'none'
            mSortOrder = SortOrder.None;

            // Initialize the CaseInsensitiveComparer object
            mObjectCompare = new CaseInsensitiveComparer();
        }

        /// <summary>
        /// This method is inherited from the IComparer interface.  It compares the two objects passed using a case insensitive comparison.
        /// </summary>
        /// <param name="x">First object "X" to be compared</param>
        /// <param name="y">Second object "Y" to be compared</param>
        /// <returns>The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'</returns>
        public int Compare(object x, object y)
        {
            int compareResult;
            
            // Cast the objects to be compared to ListViewItem objects
            ListViewItem listviewX = (ListViewItem) x;
            ListViewItem listviewY = (ListViewItem) y;
            string xValue;
            string yValue;
            // Column 0 is the item's own text, not a subitem, so it is read from Text instead of
            // SubItems.
            if (mColumnToSort == 0)
            {
                xValue = listviewX.Text;
                yValue = listviewY.Text;
            }
            else
            {
                // Throws if an item has fewer subitems than the sort column index requires.
                xValue = listviewX.SubItems[mColumnToSort].Text;
                yValue = listviewY.SubItems[mColumnToSort].Text;
            }
            
            // Date cells go through DateTime.Parse, which uses the current culture and throws
            // FormatException on empty or unparseable text, so every cell in this column must hold
            // a parseable date.
            if (mColumnToSort == mDateColumn)
                compareResult = DateTime.Compare(DateTime.Parse(xValue), DateTime.Parse(yValue));
            else
                compareResult = mObjectCompare.Compare(xValue, yValue);

            
            // Calculate correct return value based on object comparison
            if (mSortOrder == SortOrder.Ascending)
            {
                // Ascending sort is selected, return normal result of compare operation
                return compareResult;
            }
            else if (mSortOrder == SortOrder.Descending)
            {
                // Descending sort is selected, return negative result of compare operation
                return (-compareResult);
            }
            else
            {
                // Return '0' to indicate they are equal
                return 0;
            }
        }

        /// <summary>
        /// Gets or sets the order of sorting to use (i.e. 'Ascending' or 'Descending').
        /// </summary>
        public SortOrder Order
        {
            set
            {
                mSortOrder = value;
            }
            get
            {
                return mSortOrder;
            }
        }


        /// <summary>
        /// Index of the column to compare as dates. Setting it to a value that never matches
        /// SortColumn, such as -1, sorts every column as text.
        /// </summary>
        public int DateColumn
        {
            get { return mDateColumn; }
            set { mDateColumn = value; }
        }

        /// <summary>
        /// Index of the column that Compare reads. It must be a valid subitem index for every item
        /// in the list.
        /// </summary>
        public int SortColumn
        {
            set
            {
                mColumnToSort = value;
            }
            get
            {
                return mColumnToSort;
            }
        }
    }
}
