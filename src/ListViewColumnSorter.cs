using System;
using System.Collections;
using System.Windows.Forms;

namespace Welsavio
{
	/// <summary>
	/// Sorts the rows of a ListView by the text of one column, without regard to case.
	/// </summary>
	public class ListViewColumnSorter : IComparer
	{
		private int sortColumn = 0;
		private SortOrder order = SortOrder.None;
		
		
		public int SortColumn
		{
			get { return sortColumn; }
			set { sortColumn = value; }
		}
		
		
		public SortOrder Order
		{
			get { return order; }
			set { order = value; }
		}
		
		
		public int Compare(object x, object y)
		{
			//Rows keep their places while no order is set
			if (order == SortOrder.None)
			{
				return 0;
			}
			
			int result = String.Compare(((ListViewItem)x).SubItems[sortColumn].Text, ((ListViewItem)y).SubItems[sortColumn].Text, true);
			
			if (order == SortOrder.Descending)
			{
				return -result;
			}
			
			return result;
		}
	} //end class
} //end namespace
