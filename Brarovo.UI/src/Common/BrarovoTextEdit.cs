/*
 * Gives a DevExpress text editor whose settings live in its own repository item, which a grid
 * column can also use without the editor. The editor's extra properties only forward to that item,
 * so a value set on either is seen by both. Entering the editor selects its text when
 * SelectAllOnEnter is on.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Brarovo.Framework.UI.Common;

namespace Brarovo.Framework.UI.Common
{
	/// <summary>
	/// Only String is named, and it is also the default value of a DataType property.
	/// </summary>
	public enum DataType
	{
		String
	}
}

namespace Brarovo.UI.Common.Controls
{
	/// <summary>
	/// The settings of a BrarovoTextEdit, also used alone as a grid column's editor.
	/// </summary>
	public class RepositoryItemBrarovoTextEdit : RepositoryItemTextEdit
	{
		public bool AllowNegativNumber { get; set; }
		public bool ClearValueOnProprtiesChange { get; set; }
		public DataType DataType { get; set; }
		public decimal MaxDecimalValue { get; set; }
		public decimal MinDecimalValue { get; set; }
		public bool SelectAllOnEnter { get; set; }
		public string ErrorCaption { get; set; }
		public string ErrorMessage { get; set; }
	}

	public class BrarovoTextEdit : TextEdit
	{
		/// <summary>
		/// The base editor takes its Properties from here; returning the derived item is what lets
		/// the cast in Properties succeed.
		/// </summary>
		protected override RepositoryItemTextEdit CreateProperties()
		{
			return new RepositoryItemBrarovoTextEdit();
		}

		public new RepositoryItemBrarovoTextEdit Properties
		{
			get { return (RepositoryItemBrarovoTextEdit)base.Properties; }
		}

		public bool AllowNegativNumber
		{
			get { return Properties.AllowNegativNumber; }
			set { Properties.AllowNegativNumber = value; }
		}

		public DefaultBoolean AllowNullInput
		{
			get { return Properties.AllowNullInput; }
			set { Properties.AllowNullInput = value; }
		}

		public DataType DataType
		{
			get { return Properties.DataType; }
			set { Properties.DataType = value; }
		}

		public decimal MaxDecimalValue
		{
			get { return Properties.MaxDecimalValue; }
			set { Properties.MaxDecimalValue = value; }
		}

		public decimal MinDecimalValue
		{
			get { return Properties.MinDecimalValue; }
			set { Properties.MinDecimalValue = value; }
		}

		public bool SelectAllOnEnter
		{
			get { return Properties.SelectAllOnEnter; }
			set { Properties.SelectAllOnEnter = value; }
		}

		/// <summary>
		/// Selecting after base.OnEnter keeps the base editor's own enter handling first.
		/// </summary>
		protected override void OnEnter(System.EventArgs e)
		{
			base.OnEnter(e);
			if (SelectAllOnEnter)
			{
				SelectAll();
			}
		}
	}
}
