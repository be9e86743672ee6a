using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace FeedExpress 
{ 
	#region ListView
	/// <summary>
	/// Represents a support class for FeedExpress' list view
	/// </summary>
	[Serializable()]
	public class ListViewConfig
	{
		/// <summary>
		/// A fresh install has no column widths yet, so the list keeps the designer's widths, and the
		/// size of the designer's layout. Fonts stay null until set by the caller.
		/// </summary>
		public IList columns = new ArrayList();
		public Size controlSize = new Size(581, 112);
		public int sortByColumn;
		public SortOrder sortOrder;
		public Font fontRead;
		public Font fontUnread;

		/// <summary>
		/// Returns the ColumnConfig specified at a particular index.
		/// </summary>
		/// <param name="index">The zero-based index of the ColumnConfig to retrieve.</param>
		/// <returns>The ColumnConfig located at the specified index within the collection, or null if the index is out of range.</returns>
		public ColumnConfig getColumnConfigByIndex(int index)
		{
			// Only the upper bound is checked; a negative index is passed on to the list.
			if(index < columns.Count)
				return ((ColumnConfig)columns[index]);
			else 
				return null;
		}
	}

	[Serializable()]
	public class ColumnConfig
	{
		public string name;
		public int width;
		/// <summary>
		/// Both values are stored as given, with no validation of the width.
		/// </summary>
		public ColumnConfig(string newName, int newWidth)
		{
			name = newName;
			width = newWidth;
		}
	}
	#endregion


	#region MenuBar
	/// <summary>
	/// Represents a support class for FeedExpress' menu bar
	/// </summary>
	[Serializable()]
	public class MenuBarConfig
	{
		/// <summary>
		/// Each bar gets its own Font instance of the same default face and size.
		/// </summary>
		public Font font = new Font("Tahoma", 8.25f);
	}
	#endregion

	#region Toolbar
	/// <summary>
	/// Represents a support class for FeedExpress' tool bar
	/// </summary>
	[Serializable()]
	public class ToolBarConfig
	{
		public Font font = new Font("Tahoma", 8.25f);
	}
	#endregion


	#region StatusbarConfig
	/// <summary>
	/// Represents a support class for FeedExpress' status bar
	/// </summary>
	[Serializable()]
	public class StatusBarConfig
	{
		public Font font = new Font("Tahoma", 8.25f);
	}
	#endregion
}
