/*
 * Extends the DevExpress grid control and grid view with option properties for the context menu,
 * layout saving, column removal and clipboard use. Here each is a plain auto-property: setting one
 * only stores the flag, and nothing in these types reads it.
 */
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace Brarovo.UI.Common.Controls.BrarovoGrid
{
	/// <summary>
	/// Makes the items of a grid's context menu.
	/// </summary>
	public class DefaultMenuItemsFactory
	{
	}

	public class BrarovoGrid : GridControl
	{
		public bool ColumnsRemovingAvailable { get; set; }
		public DefaultMenuItemsFactory MenuItemsFactory { get; set; }
		public bool RestoreLayout { get; set; }
		public bool SaveLayout { get; set; }
		public bool ShowAddMenuItem { get; set; }
		public bool ShowClipboardMenu { get; set; }
		public bool ShowContextMenu { get; set; }
		public bool ShowDeleteMenuItem { get; set; }
		public bool ShowEditMenuItem { get; set; }
		public bool UseMultyColumnSortHelper { get; set; }
	}

	public class BrarovoGridView : GridView
	{
		public bool AllowCopy { get; set; }
		public bool AllowCut { get; set; }
		public bool AllowPaste { get; set; }
	}
}
