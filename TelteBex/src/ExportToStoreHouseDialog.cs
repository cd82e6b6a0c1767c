/*
 * Shows a dialog that exports the menu and/or sales for a date period into a chosen folder, then
 * saves the user's choices in SharedConfig for the next run. The constructor restores the saved
 * choices and builds one settings row per till from groups and their points of sale.
 * buttonStart_Click validates through CheckValues, saves everything, and runs DoWork inside a
 * LongTaskDialog. DoWork prepares a MappingSHExport, exports the menu, then sales, checking for
 * cancellation between steps. Only the one-department mode or the per-till department grid is used
 * for sales. Which one depends on two radio-style check boxes that the handlers keep mutually
 * exclusive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using log4net;
using Brarovo.Common;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using TelteBex.Properties;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Plugin;
using Brarovo.StoreHouseInterface;
using Brarovo.UI.Common.Controls;
using Brarovo.UI.Common.Controls.BrarovoGrid;
using Brarovo.UI.Common.Helpers;
using Brarovo.Framework.UI.Common;
using Brarovo.UI.Common;

namespace TelteBex
{
    public class ExportToStoreHouseDialog : DevExpress.XtraEditors.XtraForm
    {
        private static readonly ILog LOG = LogFactory.Instance.GetLogger(typeof(ExportToStoreHouseDialog));

        /// <summary>
        /// Set from the editors in buttonStart_Click before validation and read later by DoWork, so
        /// DoWork uses the values captured at Start, not live editor text.
        /// </summary>
        private string storeHouseExportPath;
        private string storeHouseExportDepartment;

        /// <summary>
        /// The grid's data source. It is never replaced, only cleared and refilled by
        /// DeserializeSettings, so the grid stays bound to the same list instance.
        /// </summary>
        private readonly List<ExportToStoreHouseConfigurationItem> cashRegisterSettings =
            new List<ExportToStoreHouseConfigurationItem>();

        private IContainer components;
        private SimpleButton buttonStart;
        private SimpleButton buttonCancel;
        private BrarovoTextEdit textEditFolderPath;
        private SimpleButton buttonBrowse;
        private LabelControl labelChooseFolder;
        private CheckEdit checkMenu;
        private CheckEdit checkSales;
        private FolderBrowserDialog folderBrowserDialog;
        private BrarovoTextEdit brarovoTextDepartment;
        private LabelControl labelDepartment;
        private PeriodControl periodControl;
        private CheckEdit checkTargetSales;
        private PanelControl panelControl;
        /// <summary>
        /// This and checkOneSettings use different RadioGroupIndex values, so they do not exclude
        /// each other on their own; the click and change handlers below clear the opposite box.
        /// </summary>
        private CheckEdit checkIndependentSettings;
        private CheckEdit checkOneSettings;
        private Brarovo.UI.Common.Controls.BrarovoGrid.BrarovoGrid gridSettings;
        private BrarovoGridView gridMapView;
        private GridColumn gridColumnCheck;
        private GridColumn gridColumnDepartment;
        private RepositoryItemCheckEdit gridSessionsCheckEdit;
        private RepositoryItemBrarovoTextEdit gridDepartmentTextEdit;
        private CheckEdit checkTreatModifierAsDish;

        public ExportToStoreHouseDialog()
        {
            InitializeComponent();

            this.AcceptButton = buttonStart;
            this.CancelButton = buttonCancel;

            checkTargetSales.Visible = true;
            // Planned sales are offered only when that plugin is loaded; otherwise the check box
            // is hidden and the form loses the vertical gap between it and the panel below.
            if (!PluginManager.Instance.IsPluginLoaded("Brarovo.Plugin.SalesEditor.SalesEditorPlugin"))
            {
                checkTargetSales.Visible = false;
                var diffYTargetLineCoord = panelControl.Location.Y - checkTargetSales.Location.Y;
                Size = new System.Drawing.Size(Size.Width, Size.Height - diffYTargetLineCoord);
            }

            // The period starts at the day after the last successful upload and ends today.
            periodControl.SetPeriod(DatePeriod.Custom);
            var currentDateTime = DateTime.Now.Date;
            periodControl.DateTo = currentDateTime;
            checkMenu.Checked = SharedConfig.StoreHouseExportMenu;
            checkTreatModifierAsDish.Enabled = checkMenu.Checked;
            checkTreatModifierAsDish.Checked = SharedConfig.StoreHouseExportTreatModifierAsDish;
            checkSales.Checked = SharedConfig.StoreHouseExportSales;
            checkTargetSales.Checked = SharedConfig.StoreHouseExportPlannedSales;

            // Example: last upload ended on the 10th and today is the 15th, so DateFrom is the
            // 11th. If the last upload was today, the next day is clamped back to today so
            // DateFrom never passes DateTo.
            if (SharedConfig.StoreHouseExportLastUploadingDate.HasValue)
            {
                var date = SharedConfig.StoreHouseExportLastUploadingDate.Value.AddDays(1);
                if (date > currentDateTime)
                {
                    date = currentDateTime;
                }
                periodControl.DateFrom = date;
            }
            else
            {
                periodControl.DateFrom = CafeSetup.INSTANCE.PeriodStartDate.GetValueOrFakeDefault().Date;
            }

            // Setting the department text can run OnEditValueChangedDepartment, which forces the
            // one-setting radio on, so the saved radio state is applied only after this line.
            brarovoTextDepartment.EditValue = SharedConfig.StoreHouseExportDepartment;
            textEditFolderPath.EditValue = SharedConfig.StoreHouseExportPath;
            checkOneSettings.Checked = SharedConfig.CashRegisterOneSettings;
            checkIndependentSettings.Checked = !SharedConfig.CashRegisterOneSettings;
            // Must run after the radio states are restored: DeserializeSettings reads saved
            // per-till rows only when checkIndependentSettings is checked, otherwise every till
            // gets a fresh row.
            DeserializeSettings(SharedConfig.StoreHouseExportCashRegisterSettings);
            gridSettings.DataSource = cashRegisterSettings;
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            storeHouseExportPath = (string)textEditFolderPath.EditValue;
            // Only the path is trimmed; a null editor value becomes an empty string, which
            // CheckValues rejects.
            storeHouseExportPath = (storeHouseExportPath ?? string.Empty).Trim();
            storeHouseExportDepartment = (string)brarovoTextDepartment.EditValue;

            if (!CheckValues())
            {
                return;
            }

            // Choices are saved before the export runs, so they are remembered even if the export
            // fails or is cancelled.
            SharedConfig.StoreHouseExportMenu = checkMenu.Checked;
            SharedConfig.StoreHouseExportTreatModifierAsDish = checkTreatModifierAsDish.Checked;
            SharedConfig.StoreHouseExportSales = checkSales.Checked;
            SharedConfig.StoreHouseExportPath = storeHouseExportPath;
            SharedConfig.StoreHouseExportPlannedSales = checkTargetSales.Checked;
            SharedConfig.StoreHouseExportDepartment = storeHouseExportDepartment;
            SharedConfig.CashRegisterOneSettings = checkOneSettings.Checked;
            SharedConfig.StoreHouseExportCashRegisterSettings = SerializeSettings();
            SharedConfig.Save();

            var taskDialog = new LongTaskDialog
            {
                Caption = Resources.ExportToStoreHouseDialog_buttonStart_ClickImplementationDischarge,
                MessageText = Resources.ExportToStoreHouseDialog_buttonStart_ClickUnloadingStoreHouse
            };
            taskDialog.DoWork += DoWork;

            if (taskDialog.ShowDialog() == DialogResult.OK)
            {
                // The last upload date advances only when the long task ends with OK, so a failed
                // or cancelled run makes the next dialog start from the same day again.
                SharedConfig.StoreHouseExportLastUploadingDate = periodControl.DateTo;
                SharedConfig.Save();

                ServiceClientFactory.EventsService.CreateExportedToStoreHouseEvent(storeHouseExportPath)
                    .CallSync();

                GuiUtil.ShowMessageBox(this, Resources.ExportToStoreHouseDialog_buttonStart_ClickLoadingOk,
                    Resources.ExportToStoreHouseDialog_buttonStart_ClickInfo, MessageBoxButtons.OK,
                    MessageBoxIcon.Information);

                DialogResult = DialogResult.OK;
            }
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            // The browse result is saved immediately, independently of the Start button.
            folderBrowserDialog.SelectedPath = (string)textEditFolderPath.EditValue;
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                textEditFolderPath.EditValue = folderBrowserDialog.SelectedPath;
                SharedConfig.StoreHouseExportPath = folderBrowserDialog.SelectedPath;
                SharedConfig.Save();
            }
        }

        private void gridDepartmentTextEdit_EditValueChanging(object sender, ChangingEventArgs e)
        {
            var depart = e.NewValue;
            // The edit is rejected unless CheckDepartment accepts the new text; the empty-to-"0"
            // substitution lands only in the local copy, so the editor keeps the empty value.
            e.Cancel = !CheckDepartment(ref depart);
        }

        private void brarovoTextDepertment_EditValueChanging(object sender, ChangingEventArgs e)
        {
            var depart = e.NewValue;
            e.Cancel = !CheckDepartment(ref depart);
        }

        /// <summary>
        /// Any grid edit switches to per-till mode, so the edited department values are the ones
        /// used for sales.
        /// </summary>
        private void OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            checkOneSettings.Checked = false;
            checkIndependentSettings.Checked = true;
        }

        /// <summary>
        /// Typing a shared department overwrites every till row with it and switches back to
        /// one-setting mode.
        /// </summary>
        private void OnEditValueChangedDepartment(object sender, EventArgs e)
        {
            checkOneSettings.Checked = true;
            checkIndependentSettings.Checked = false;
            foreach (var item in cashRegisterSettings)
            {
                item.Department = (string)brarovoTextDepartment.EditValue;
            }
            gridMapView.RefreshData();
        }

        private void OnClickOneSettings(object sender, EventArgs e)
        {
            checkIndependentSettings.Checked = false;
        }

        private void OnClickIndependentSettings(object sender, EventArgs e)
        {
            checkOneSettings.Checked = false;
        }

        private void gridSessionsCheckEdit_CheckedChanged(object sender, EventArgs e)
        {
            checkOneSettings.Checked = false;
            checkIndependentSettings.Checked = true;
        }

        /// <summary>
        /// Returns null in one-setting mode, so the saved per-till list is cleared and every till
        /// starts from the shared department on the next load.
        /// </summary>
        private byte[] SerializeSettings()
        {
            byte[] result = null;
            if (checkIndependentSettings.Checked)
            {
                using (Stream stream = new MemoryStream())
                {
                    var serializer = new DataContractSerializer(typeof(List<ExportToStoreHouseConfigurationItem>));
                    serializer.WriteObject(stream, cashRegisterSettings);

                    // The stream is rewound and copied out in full after writing, giving the exact
                    // serialized bytes.
                    result = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(result, 0, result.Length);
                }
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the grid rows: saved rows are indexed by till number, then every till found in
        /// non-deleted groups and their points of sale gets its saved row or a new default one.
        /// </summary>
        private void DeserializeSettings(byte[] data)
        {
            cashRegisterSettings.Clear();
            var settings = new Dictionary<int, ExportToStoreHouseConfigurationItem>();
            if (checkIndependentSettings.Checked && data != null)
            {
                using (Stream stream = new MemoryStream(data))
                {
                    var serializer = new DataContractSerializer(typeof(List<ExportToStoreHouseConfigurationItem>));
                    try
                    {
                        var items = (List<ExportToStoreHouseConfigurationItem>)serializer.ReadObject(stream);
                        foreach (var item in items)
                        {
                            // A later saved row with the same till number replaces an earlier one.
                            settings[item.CashRegister] = item;
                        }
                    }
                    catch (SerializationException exc)
                    {
                        LOG.Warn("Error reading cash register settings", exc);
                    }
                }
            }

            var cashRegistersDictionary = new Dictionary<CashRegister, ExportToStoreHouseConfigurationItem>();
            foreach (var group in EntityManager.INSTANCE.GetAllNotDeleted<Group>())
            {
                AddCashRegister(cashRegistersDictionary, settings, group.CashRegister);
                // A group without a points-of-sale collection contributes only its own till.
                if (null == group.PointsOfSale)
                {
                    continue;
                }

                foreach (var pointOfSale in group.NotDeletedPointsOfSales)
                {
                    AddCashRegister(cashRegistersDictionary, settings, pointOfSale.CashRegister);
                }
            }
            cashRegisterSettings.AddRange(cashRegistersDictionary.Values);
        }

        /// <summary>
        /// Adds one row per distinct till object; null tills are skipped, and a till with no saved
        /// row gets a new item built from true, its number and the saved shared department.
        /// </summary>
        private static void AddCashRegister(IDictionary<CashRegister,ExportToStoreHouseConfigurationItem> cashRegisters, 
            IDictionary<int, ExportToStoreHouseConfigurationItem> settings, CashRegister cashRegister)
        {
            if (null == cashRegister)
            {
                return;
            }

            if (cashRegisters.ContainsKey(cashRegister))
            {
                return;
            }//уже в списке
            ExportToStoreHouseConfigurationItem configurationItem;
            // Saved rows are matched by till number, while the result dictionary is keyed by the
            // till object itself.
            if (settings.ContainsKey(cashRegister.Number))
            {
                configurationItem = settings[cashRegister.Number];
            }
            else
            {
                configurationItem = new ExportToStoreHouseConfigurationItem(true, cashRegister.Number,
                    SharedConfig.StoreHouseExportDepartment);
            }
            cashRegisters.Add(cashRegister, configurationItem);
        }

        private bool CheckValues()
        {
            // The period is checked only when sales are exported, since the menu export does not
            // use it.
            if (checkSales.Checked)
            {
                if (periodControl.DateTo.Date < periodControl.DateFrom.Date)
                {
                    GuiUtil.ShowMessageBox(this, Resources.ExportToStoreHouseDialog_CheckValueDataAfter,
                        Resources.ExportToStoreHouseDialog_DoWorkError, MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return false;
                }
            }
            if (string.IsNullOrEmpty(storeHouseExportPath))
            {
                GuiUtil.ShowMessageBox(this, Resources.ExportToStoreHouseDialog_CheckValuesChoiceDictionary,
                    Resources.ExportToStoreHouseDialog_DoWorkError, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                textEditFolderPath.Focus();
                return false;
            }
            // Building DirectoryInfo from a malformed path or creating the folder can throw; both
            // are reported as a bad folder name and keep the dialog open.
            try
            {
                var directoryInfo = new DirectoryInfo(storeHouseExportPath);
                if (!directoryInfo.Exists)
                {
                    // A missing folder is created only after the user agrees; declining returns
                    // focus to the path editor.
                    if (GuiUtil.ShowYesNoMessageBox(this,
                        string.Format(Resources.ExportToStoreHouseDialog_CheckValuesDirectoryNotExist, storeHouseExportPath),
                        Resources.ExportToStoreHouseDialog_CheckValuesWarning) == DialogResult.Yes)
                    {
                        directoryInfo.Create();
                    }
                    else
                    {
                        textEditFolderPath.Focus();
                        return false;
                    }
                }
            }
            catch (Exception exc)
            {
                LOG.Warn("Error choosing directory", exc);
                GuiUtil.ShowMessageBox(this, Resources.ExportToStoreHouseDialog_CheckValuesDirectoryNameError,
                    Resources.ExportToStoreHouseDialog_DoWorkError, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                textEditFolderPath.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs as the BackgroundWorker job of LongTaskDialog. Errors are shown on the UI thread
        /// through Invoke and end the run as cancelled, which keeps the last upload date from
        /// advancing.
        /// </summary>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            var mappingSHExport = new MappingSHExport();
            try
            {
                var worker = sender as BackgroundWorker;
                if (null == worker)
                {
                    throw new BrarovoException("BackgroundWorker is null.");
                }

                Func<bool> isCancel = () => worker.CancellationPending;
                var exp = new ExportToStoreHouse(mappingSHExport);
                // The pre-export test runs once when either part is selected, before any file is
                // written.
                if (checkMenu.Checked || checkSales.Checked)
                {
                    mappingSHExport.InitExport(ShExportWarningsMode.EnabledInFile);
                    mappingSHExport.TestBeforeExport(isCancel, checkTreatModifierAsDish.Checked, checkMenu.Checked,
                        MappingConst.R_KEEPER_TRANSFER_TYPE.Name, MappingSettings.Instance.AutoAssigneExternalId,
                        MappingSettings.Instance.EnableDublicateKeysImport);
                }
                if (checkMenu.Checked)
                {
                    exp.ExportMenu(storeHouseExportPath, storeHouseExportDepartment,
                        checkTreatModifierAsDish.Checked, isCancel);
                }
                // Cancellation is checked between the menu and sales steps so a cancel requested
                // during the menu export skips sales.
                if (isCancel())
                {
                    e.Cancel = true;
                    return;
                }
                if (checkSales.Checked)
                {
                    Dictionary<int, string> cashRegisterDepartmentMapping = null;
                    // In one-setting mode the mapping stays null and only the shared department is
                    // passed. In per-till mode only checked rows are included, keyed by till
                    // number.
                    if (checkIndependentSettings.Checked)
                    {
                        cashRegisterDepartmentMapping = cashRegisterSettings.Where(item => item.Checked)
                            .ToDictionary(item => item.CashRegister, item=>item.Department);
                    }
                    exp.ExportSales(storeHouseExportPath, periodControl.DateFrom, periodControl.DateTo,
                        checkTargetSales.Checked, storeHouseExportDepartment, cashRegisterDepartmentMapping,
                        checkTreatModifierAsDish.Checked, true, isCancel);
                }
                if (isCancel())
                {
                    e.Cancel = true;
                }
            }
            catch (Exception exception)
            {
                LOG.Warn("Error exporting to store house", exception);
                Invoke(new GuiUtil.Runnable(() =>
                {
                    GuiUtil.ShowMessageBox(this,
                        Resources.ExportToStoreHouseDialog_DoWorkErrorUnloading + exception.Message,
                        Resources.ExportToStoreHouseDialog_DoWorkError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
                e.Cancel = true;
                return;
            }
            finally
            {
                // EndExport runs on every path, including the cancel return and the error path.
                mappingSHExport.EndExport();
            }
        }

        private void CheckedChanged(object sender, EventArgs e)
        {
            // Start needs at least one of menu or sales; the period, department and grid panel
            // apply only to sales.
            buttonStart.Enabled = checkSales.Checked || checkMenu.Checked;
            panelControl.Enabled = checkSales.Checked;
            checkTargetSales.Enabled = checkSales.Checked;
            checkTreatModifierAsDish.Enabled = checkMenu.Checked;
        }

        /// <summary>
        /// Accepts text that parses to an integer from 0 to 99; empty text counts as "0". Examples:
        /// "7" passes, "123" and "-1" fail the range, "ab" fails the parse and is caught.
        /// </summary>
        private static bool CheckDepartment(ref object depart)
        {
            bool result = true;
            try
            {
                if(string.IsNullOrEmpty((string) depart))
                {
                    depart = "0";
                }
                var val = int.Parse((string)depart);
                if(val < 0 || val > 99)
                {
                    result = false;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Disposes the designer component container before the base form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the handlers above. Department editors take at most two
        /// characters. The grid shows Checked, CashRegister and Department fields, with only the
        /// till number read-only.
        /// </summary>
        private void InitializeComponent()
        {
            GridColumn gridColumnCashRegister;
            var resources = new ComponentResourceManager(typeof(ExportToStoreHouseDialog));
            var menuItemsFactory = new DefaultMenuItemsFactory();
            buttonStart = new SimpleButton();
            buttonCancel = new SimpleButton();
            buttonBrowse = new SimpleButton();
            labelChooseFolder = new LabelControl();
            checkMenu = new CheckEdit();
            checkSales = new CheckEdit();
            folderBrowserDialog = new FolderBrowserDialog();
            textEditFolderPath = new BrarovoTextEdit();
            brarovoTextDepartment = new BrarovoTextEdit();
            labelDepartment = new LabelControl();
            periodControl = new PeriodControl();
            checkTargetSales = new CheckEdit();
            panelControl = new PanelControl();
            gridSettings = new Brarovo.UI.Common.Controls.BrarovoGrid.BrarovoGrid();
            gridMapView = new BrarovoGridView();
            gridColumnCheck = new GridColumn();
            gridSessionsCheckEdit = new RepositoryItemCheckEdit();
            gridColumnDepartment = new GridColumn();
            gridDepartmentTextEdit = new RepositoryItemBrarovoTextEdit();
            checkIndependentSettings = new CheckEdit();
            checkOneSettings = new CheckEdit();
            checkTreatModifierAsDish = new CheckEdit();
            gridColumnCashRegister = new GridColumn();
            ((ISupportInitialize)checkMenu.Properties).BeginInit();
            ((ISupportInitialize)checkSales.Properties).BeginInit();
            ((ISupportInitialize)textEditFolderPath.Properties).BeginInit();
            ((ISupportInitialize)brarovoTextDepartment.Properties).BeginInit();
            ((ISupportInitialize)checkTargetSales.Properties).BeginInit();
            ((ISupportInitialize)panelControl).BeginInit();
            panelControl.SuspendLayout();
            ((ISupportInitialize)gridSettings).BeginInit();
            ((ISupportInitialize)gridMapView).BeginInit();
            ((ISupportInitialize)gridSessionsCheckEdit).BeginInit();
            ((ISupportInitialize)gridDepartmentTextEdit).BeginInit();
            ((ISupportInitialize)checkIndependentSettings.Properties).BeginInit();
            ((ISupportInitialize)checkOneSettings.Properties).BeginInit();
            ((ISupportInitialize)checkTreatModifierAsDish.Properties).BeginInit();
            SuspendLayout();
            // gridColumnCashRegister
            gridColumnCashRegister.AppearanceCell.Options.UseTextOptions = true;
            gridColumnCashRegister.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
            resources.ApplyResources(gridColumnCashRegister, "gridColumnCashRegister");
            gridColumnCashRegister.FieldName = "CashRegister";
            gridColumnCashRegister.MinWidth = 40;
            gridColumnCashRegister.Name = "gridColumnCashRegister";
            gridColumnCashRegister.OptionsColumn.AllowEdit = false;
            gridColumnCashRegister.OptionsColumn.AllowGroup = DefaultBoolean.False;
            gridColumnCashRegister.OptionsColumn.AllowMerge = DefaultBoolean.False;
            gridColumnCashRegister.OptionsColumn.AllowMove = false;
            gridColumnCashRegister.OptionsColumn.AllowSize = false;
            gridColumnCashRegister.OptionsColumn.AllowSort = DefaultBoolean.True;
            gridColumnCashRegister.OptionsColumn.FixedWidth = true;
            gridColumnCashRegister.OptionsFilter.AllowAutoFilter = false;
            gridColumnCashRegister.OptionsFilter.AllowFilter = false;
            gridColumnCashRegister.OptionsFilter.ImmediateUpdateAutoFilter = false;
            // buttonStart
            resources.ApplyResources(buttonStart, "buttonStart");
            buttonStart.Name = "buttonStart";
            buttonStart.Click += buttonStart_Click;
            // buttonCancel
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Name = "buttonCancel";
            // buttonBrowse
            resources.ApplyResources(buttonBrowse, "buttonBrowse");
            buttonBrowse.Name = "buttonBrowse";
            buttonBrowse.Click += buttonBrowse_Click;
            // labelChooseFolder
            resources.ApplyResources(labelChooseFolder, "labelChooseFolder");
            labelChooseFolder.Name = "labelChooseFolder";
            // checkMenu
            resources.ApplyResources(checkMenu, "checkMenu");
            checkMenu.Name = "checkMenu";
            checkMenu.Properties.Caption = resources.GetString("checkMenu.Properties.Caption");
            checkMenu.CheckedChanged += CheckedChanged;
            // checkSales
            resources.ApplyResources(checkSales, "checkSales");
            checkSales.Name = "checkSales";
            checkSales.Properties.Caption = resources.GetString("checkSales.Properties.Caption");
            checkSales.CheckedChanged += CheckedChanged;
            // textEditFolderPath
            textEditFolderPath.AllowNegativNumber = true;
            textEditFolderPath.AllowNullInput = DefaultBoolean.True;
            resources.ApplyResources(textEditFolderPath, "textEditFolderPath");
            textEditFolderPath.DataType = Brarovo.Framework.UI.Common.DataType.String;
            textEditFolderPath.MaxDecimalValue = 100000000m;
            textEditFolderPath.MinDecimalValue = -100000000m;
            textEditFolderPath.Name = "textEditFolderPath";
            textEditFolderPath.Properties.AllowNegativNumber = true;
            textEditFolderPath.Properties.AllowNullInput = DefaultBoolean.True;
            textEditFolderPath.Properties.Appearance.BackColor = (Color)resources.GetObject("textEditFolderPath.Properties.Appearance.BackColor");
            textEditFolderPath.Properties.Appearance.Options.UseBackColor = true;
            textEditFolderPath.Properties.ClearValueOnProprtiesChange = false;
            textEditFolderPath.Properties.DataType = Brarovo.Framework.UI.Common.DataType.String;
            textEditFolderPath.Properties.ErrorCaption = resources.GetString("textEditFolderPath.Properties.ErrorCaption");
            textEditFolderPath.Properties.ErrorMessage = resources.GetString("textEditFolderPath.Properties.ErrorMessage");
            textEditFolderPath.Properties.MaxDecimalValue = 100000000m;
            textEditFolderPath.Properties.MaxLength = 100;
            textEditFolderPath.Properties.MinDecimalValue = -100000000m;
            textEditFolderPath.Properties.SelectAllOnEnter = true;
            textEditFolderPath.SelectAllOnEnter = true;
            // brarovoTextDepartment
            brarovoTextDepartment.AllowNegativNumber = false;
            brarovoTextDepartment.AllowNullInput = DefaultBoolean.True;
            brarovoTextDepartment.DataType = Brarovo.Framework.UI.Common.DataType.String;
            resources.ApplyResources(brarovoTextDepartment, "brarovoTextDepartment");
            brarovoTextDepartment.MaxDecimalValue = 99m;
            brarovoTextDepartment.MinDecimalValue = 1m;
            brarovoTextDepartment.Name = "brarovoTextDepartment";
            brarovoTextDepartment.Properties.AllowNegativNumber = false;
            brarovoTextDepartment.Properties.AllowNullInput = DefaultBoolean.True;
            brarovoTextDepartment.Properties.Appearance.BackColor = (Color)resources.GetObject("brarovoTextDepartment.Properties.Appearance.BackColor");
            brarovoTextDepartment.Properties.Appearance.Options.UseBackColor = true;
            brarovoTextDepartment.Properties.Appearance.Options.UseTextOptions = true;
            brarovoTextDepartment.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            brarovoTextDepartment.Properties.ClearValueOnProprtiesChange = false;
            brarovoTextDepartment.Properties.DataType = Brarovo.Framework.UI.Common.DataType.String;
            brarovoTextDepartment.Properties.ErrorCaption = resources.GetString("brarovoTextDepartment.Properties.ErrorCaption");
            brarovoTextDepartment.Properties.ErrorMessage = resources.GetString("brarovoTextDepartment.Properties.ErrorMessage");
            brarovoTextDepartment.Properties.MaxDecimalValue = 99m;
            brarovoTextDepartment.Properties.MaxLength = 2;
            brarovoTextDepartment.Properties.MinDecimalValue = 1m;
            brarovoTextDepartment.Properties.SelectAllOnEnter = true;
            brarovoTextDepartment.SelectAllOnEnter = true;
            brarovoTextDepartment.EditValueChanged += OnEditValueChangedDepartment;
            brarovoTextDepartment.EditValueChanging += brarovoTextDepertment_EditValueChanging;
            // labelDepartment
            resources.ApplyResources(labelDepartment, "labelDepartment");
            labelDepartment.Name = "labelDepartment";
            // periodControl
            periodControl.Appearance.BackColor = (Color)resources.GetObject("periodControl.Appearance.BackColor");
            periodControl.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(periodControl, "periodControl");
            periodControl.CurrentPeriodOnly = false;
            periodControl.CustomPeriodsVisible = true;
            periodControl.DateFrom = DateTime.MinValue;
            periodControl.DateFromEnabled = true;
            periodControl.DateFromMaxValue = new DateTime(2300, 1, 1, 0, 0, 0, 0);
            periodControl.DateFromMinValue = new DateTime(1900, 1, 1, 0, 0, 0, 0);
            periodControl.DateTo = new DateTime(9999, 12, 31, 23, 59, 59, 999);
            periodControl.DateToEnabled = true;
            periodControl.DateToMaxValue = new DateTime(2300, 1, 1, 0, 0, 0, 0);
            periodControl.DateToMinValue = new DateTime(1900, 1, 1, 0, 0, 0, 0);
            periodControl.Name = "periodControl";
            periodControl.ShowCurrentPeriod = false;
            periodControl.ShowTime = false;
            periodControl.VerticalLayout = false;
            // checkTargetSales
            resources.ApplyResources(checkTargetSales, "checkTargetSales");
            checkTargetSales.Name = "checkTargetSales";
            checkTargetSales.Properties.Caption = resources.GetString("checkTargetSales.Properties.Caption");
            // panelControl
            resources.ApplyResources(panelControl, "panelControl");
            panelControl.Appearance.BackColor = (Color)resources.GetObject("panelControl.Appearance.BackColor");
            panelControl.Appearance.Options.UseBackColor = true;
            panelControl.Controls.Add(gridSettings);
            panelControl.Controls.Add(checkIndependentSettings);
            panelControl.Controls.Add(checkOneSettings);
            panelControl.Controls.Add(periodControl);
            panelControl.Controls.Add(brarovoTextDepartment);
            panelControl.Controls.Add(labelDepartment);
            panelControl.Name = "panelControl";
            // gridSettings
            resources.ApplyResources(gridSettings, "gridSettings");
            gridSettings.ColumnsRemovingAvailable = true;
            gridSettings.MainView = gridMapView;
            gridSettings.MenuItemsFactory = menuItemsFactory;
            gridSettings.Name = "gridSettings";
            gridSettings.RepositoryItems.AddRange(new RepositoryItem[] { gridDepartmentTextEdit, gridSessionsCheckEdit });
            gridSettings.RestoreLayout = true;
            gridSettings.SaveLayout = false;
            gridSettings.ShowAddMenuItem = false;
            gridSettings.ShowClipboardMenu = false;
            gridSettings.ShowContextMenu = false;
            gridSettings.ShowDeleteMenuItem = false;
            gridSettings.ShowEditMenuItem = false;
            gridSettings.UseMultyColumnSortHelper = false;
            gridSettings.ViewCollection.AddRange(new BaseView[] { gridMapView });
            // gridMapView
            gridMapView.AllowCopy = true;
            gridMapView.AllowCut = true;
            gridMapView.AllowPaste = true;
            gridMapView.Appearance.FocusedCell.BackColor = (Color)resources.GetObject("gridMapView.Appearance.FocusedCell.BackColor");
            gridMapView.Appearance.FocusedCell.ForeColor = (Color)resources.GetObject("gridMapView.Appearance.FocusedCell.ForeColor");
            gridMapView.Appearance.FocusedCell.Options.UseBackColor = true;
            gridMapView.Appearance.FocusedCell.Options.UseForeColor = true;
            gridMapView.Appearance.FocusedRow.BackColor = (Color)resources.GetObject("gridMapView.Appearance.FocusedRow.BackColor");
            gridMapView.Appearance.FocusedRow.ForeColor = (Color)resources.GetObject("gridMapView.Appearance.FocusedRow.ForeColor");
            gridMapView.Appearance.FocusedRow.Options.UseBackColor = true;
            gridMapView.Appearance.FocusedRow.Options.UseForeColor = true;
            gridMapView.Appearance.HideSelectionRow.BackColor = (Color)resources.GetObject("gridMapView.Appearance.HideSelectionRow.BackColor");
            gridMapView.Appearance.HideSelectionRow.ForeColor = (Color)resources.GetObject("gridMapView.Appearance.HideSelectionRow.ForeColor");
            gridMapView.Appearance.HideSelectionRow.Options.UseBackColor = true;
            gridMapView.Appearance.HideSelectionRow.Options.UseForeColor = true;
            gridMapView.Appearance.HorzLine.BackColor = (Color)resources.GetObject("gridMapView.Appearance.HorzLine.BackColor");
            gridMapView.Appearance.HorzLine.ForeColor = (Color)resources.GetObject("gridMapView.Appearance.HorzLine.ForeColor");
            gridMapView.Appearance.HorzLine.Options.UseBackColor = true;
            gridMapView.Appearance.HorzLine.Options.UseForeColor = true;
            gridMapView.Appearance.OddRow.BackColor = (Color)resources.GetObject("gridMapView.Appearance.OddRow.BackColor");
            gridMapView.Appearance.OddRow.Options.UseBackColor = true;
            gridMapView.Appearance.SelectedRow.BackColor = (Color)resources.GetObject("gridMapView.Appearance.SelectedRow.BackColor");
            gridMapView.Appearance.SelectedRow.ForeColor = (Color)resources.GetObject("gridMapView.Appearance.SelectedRow.ForeColor");
            gridMapView.Appearance.SelectedRow.Options.UseBackColor = true;
            gridMapView.Appearance.SelectedRow.Options.UseForeColor = true;
            gridMapView.Columns.AddRange(new GridColumn[] { gridColumnCheck, gridColumnCashRegister, gridColumnDepartment });
            gridMapView.GridControl = gridSettings;
            gridMapView.Name = "gridMapView";
            gridMapView.OptionsCustomization.AllowColumnMoving = false;
            gridMapView.OptionsCustomization.AllowFilter = false;
            gridMapView.OptionsCustomization.AllowGroup = false;
            gridMapView.OptionsDetail.AllowZoomDetail = false;
            gridMapView.OptionsDetail.EnableMasterViewMode = false;
            gridMapView.OptionsDetail.ShowDetailTabs = false;
            gridMapView.OptionsDetail.SmartDetailExpand = false;
            gridMapView.OptionsFilter.AllowColumnMRUFilterList = false;
            gridMapView.OptionsFilter.AllowMRUFilterList = false;
            gridMapView.OptionsMenu.EnableColumnMenu = false;
            gridMapView.OptionsMenu.EnableFooterMenu = false;
            gridMapView.OptionsMenu.EnableGroupPanelMenu = false;
            gridMapView.OptionsNavigation.EnterMoveNextColumn = true;
            gridMapView.OptionsView.ColumnAutoWidth = false;
            gridMapView.OptionsView.EnableAppearanceOddRow = true;
            gridMapView.OptionsView.ShowDetailButtons = false;
            gridMapView.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
            gridMapView.OptionsView.ShowGroupPanel = false;
            gridMapView.CellValueChanged += OnCellValueChanged;
            // gridColumnCheck
            gridColumnCheck.AppearanceCell.Options.UseTextOptions = true;
            gridColumnCheck.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            resources.ApplyResources(gridColumnCheck, "gridColumnCheck");
            gridColumnCheck.ColumnEdit = gridSessionsCheckEdit;
            gridColumnCheck.FieldName = "Checked";
            gridColumnCheck.Name = "gridColumnCheck";
            gridColumnCheck.OptionsColumn.AllowMove = false;
            gridColumnCheck.OptionsColumn.AllowSize = false;
            gridColumnCheck.OptionsColumn.AllowSort = DefaultBoolean.False;
            gridColumnCheck.OptionsColumn.FixedWidth = true;
            // gridSessionsCheckEdit
            gridSessionsCheckEdit.Name = "gridSessionsCheckEdit";
            gridSessionsCheckEdit.CheckedChanged += gridSessionsCheckEdit_CheckedChanged;
            // gridColumnDepartment
            resources.ApplyResources(gridColumnDepartment, "gridColumnDepartment");
            gridColumnDepartment.ColumnEdit = gridDepartmentTextEdit;
            gridColumnDepartment.FieldName = "Department";
            gridColumnDepartment.Name = "gridColumnDepartment";
            gridColumnDepartment.OptionsColumn.AllowGroup = DefaultBoolean.False;
            gridColumnDepartment.OptionsColumn.AllowMerge = DefaultBoolean.False;
            gridColumnDepartment.OptionsColumn.AllowMove = false;
            gridColumnDepartment.OptionsColumn.AllowSize = false;
            gridColumnDepartment.OptionsColumn.AllowSort = DefaultBoolean.True;
            gridColumnDepartment.OptionsColumn.FixedWidth = true;
            gridColumnDepartment.OptionsFilter.AllowAutoFilter = false;
            gridColumnDepartment.OptionsFilter.AllowFilter = false;
            gridColumnDepartment.OptionsFilter.ImmediateUpdateAutoFilter = false;
            // gridDepartmentTextEdit
            gridDepartmentTextEdit.AllowNegativNumber = false;
            gridDepartmentTextEdit.AllowNullInput = DefaultBoolean.True;
            resources.ApplyResources(gridDepartmentTextEdit, "gridDepartmentTextEdit");
            gridDepartmentTextEdit.ClearValueOnProprtiesChange = false;
            gridDepartmentTextEdit.DataType = Brarovo.Framework.UI.Common.DataType.String;
            gridDepartmentTextEdit.MaxDecimalValue = 99m;
            gridDepartmentTextEdit.MaxLength = 2;
            gridDepartmentTextEdit.MinDecimalValue = 1m;
            gridDepartmentTextEdit.Name = "gridDepartmentTextEdit";
            gridDepartmentTextEdit.SelectAllOnEnter = true;
            gridDepartmentTextEdit.EditValueChanging += gridDepartmentTextEdit_EditValueChanging;
            // checkIndependentSettings
            resources.ApplyResources(checkIndependentSettings, "checkIndependentSettings");
            checkIndependentSettings.Name = "checkIndependentSettings";
            checkIndependentSettings.Properties.Caption = resources.GetString("checkIndependentSettings.Properties.Caption");
            checkIndependentSettings.Properties.CheckStyle = CheckStyles.Radio;
            checkIndependentSettings.Properties.RadioGroupIndex = 2;
            checkIndependentSettings.TabStop = false;
            checkIndependentSettings.Click += OnClickIndependentSettings;
            // checkOneSettings
            resources.ApplyResources(checkOneSettings, "checkOneSettings");
            checkOneSettings.Name = "checkOneSettings";
            checkOneSettings.Properties.Caption = resources.GetString("checkOneSettings.Properties.Caption");
            checkOneSettings.Properties.CheckStyle = CheckStyles.Radio;
            checkOneSettings.Properties.RadioGroupIndex = 1;
            checkOneSettings.Click += OnClickOneSettings;
            // checkTreatModifierAsDish
            checkTreatModifierAsDish.AutoSizeInLayoutControl = true;
            resources.ApplyResources(checkTreatModifierAsDish, "checkTreatModifierAsDish");
            checkTreatModifierAsDish.Name = "checkTreatModifierAsDish";
            checkTreatModifierAsDish.Properties.Caption = resources.GetString("checkTreatModifierAsDish.Properties.Caption");
            checkTreatModifierAsDish.CheckedChanged += CheckedChanged;
            // ExportToStoreHouseDialog
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panelControl);
            Controls.Add(checkTargetSales);
            Controls.Add(checkSales);
            Controls.Add(checkTreatModifierAsDish);
            Controls.Add(checkMenu);
            Controls.Add(labelChooseFolder);
            Controls.Add(buttonBrowse);
            Controls.Add(textEditFolderPath);
            Controls.Add(buttonCancel);
            Controls.Add(buttonStart);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "ExportToStoreHouseDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            ((ISupportInitialize)checkMenu.Properties).EndInit();
            ((ISupportInitialize)checkSales.Properties).EndInit();
            ((ISupportInitialize)textEditFolderPath.Properties).EndInit();
            ((ISupportInitialize)brarovoTextDepartment.Properties).EndInit();
            ((ISupportInitialize)checkTargetSales.Properties).EndInit();
            ((ISupportInitialize)panelControl).EndInit();
            panelControl.ResumeLayout(false);
            panelControl.PerformLayout();
            ((ISupportInitialize)gridSettings).EndInit();
            ((ISupportInitialize)gridMapView).EndInit();
            ((ISupportInitialize)gridSessionsCheckEdit).EndInit();
            ((ISupportInitialize)gridDepartmentTextEdit).EndInit();
            ((ISupportInitialize)checkIndependentSettings.Properties).EndInit();
            ((ISupportInitialize)checkOneSettings.Properties).EndInit();
            ((ISupportInitialize)checkTreatModifierAsDish.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
