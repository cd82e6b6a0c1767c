/*
 * Stand-in for the DevExpress WinForms editors, as thin System.Windows.Forms subclasses. Members
 * that WinForms has do what their names say; the rest are plain properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, True, False }

    public enum HorzAlignment { Default, Near, Center, Far }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    public class AppearanceObject
    {
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();

        /// <summary>
        /// Gives the control the colours that the options say to use.
        /// </summary>
        public void ApplyTo(Control control)
        {
            if (Options.UseBackColor)
            {
                control.BackColor = BackColor;
            }
            if (Options.UseForeColor)
            {
                control.ForeColor = ForeColor;
            }
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum CheckStyles { Standard, Radio }

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }
        public object NewValue { get; set; }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        internal Control OwnerEdit { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            if (OwnerEdit != null)
            {
                Appearance.ApplyTo(OwnerEdit);
            }
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string caption;

        public CheckStyles CheckStyle { get; set; }
        public int RadioGroupIndex { get; set; }
        public event EventHandler CheckedChanged;

        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value;
                if (OwnerEdit != null)
                {
                    OwnerEdit.Text = value;
                }
            }
        }

        internal void RaiseCheckedChanged(object sender)
        {
            CheckedChanged?.Invoke(sender, EventArgs.Empty);
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public int MaxLength { get; set; }
        public DefaultBoolean AllowNullInput { get; set; }
        public event ChangingEventHandler EditValueChanging;

        /// <summary>
        /// Asks the handlers whether the new value may be taken.
        /// </summary>
        public bool RaiseEditValueChanging(object sender, object oldValue, object newValue)
        {
            var e = new ChangingEventArgs(oldValue, newValue);
            EditValueChanging?.Invoke(sender, e);
            return !e.Cancel;
        }
    }
}

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
    }

    public class SimpleButton : Button
    {
    }

    public class LabelControl : Label
    {
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Appearance.ApplyTo(this);
        }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            Properties = new RepositoryItemCheckEdit { OwnerEdit = this };
            CheckedChanged += (sender, e) => Properties.RaiseCheckedChanged(this);
        }

        public RepositoryItemCheckEdit Properties { get; }
        public bool AutoSizeInLayoutControl { get; set; }
    }

    /// <summary>
    /// A text box whose EditValue changes only when the handlers of EditValueChanging accept it;
    /// EditValueChanged follows each change.
    /// </summary>
    public class TextEdit : TextBox
    {
        private object editValue;
        private bool settingText;

        public TextEdit()
        {
            Properties = CreateProperties();
            Properties.OwnerEdit = this;
        }

        protected virtual RepositoryItemTextEdit CreateProperties()
        {
            return new RepositoryItemTextEdit();
        }

        public RepositoryItemTextEdit Properties { get; }

        public event EventHandler EditValueChanged;

        public event ChangingEventHandler EditValueChanging
        {
            add { Properties.EditValueChanging += value; }
            remove { Properties.EditValueChanging -= value; }
        }

        public object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value) || !Properties.RaiseEditValueChanging(this, editValue, value))
                {
                    return;
                }
                editValue = value;
                settingText = true;
                Text = Convert.ToString(value);
                settingText = false;
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (Properties.MaxLength > 0)
            {
                MaxLength = Properties.MaxLength;
            }
        }

        /// <summary>
        /// Typed text becomes the EditValue when the handlers accept it, else the text of the
        /// EditValue comes back.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (!settingText && Properties != null)
            {
                EditValue = Text.Length == 0 && Properties.AllowNullInput == DefaultBoolean.True ? null : Text;
                var taken = Convert.ToString(EditValue);
                if (taken != Text)
                {
                    settingText = true;
                    Text = taken;
                    settingText = false;
                    SelectionStart = taken.Length;
                    return;
                }
            }
            base.OnTextChanged(e);
        }
    }
}
