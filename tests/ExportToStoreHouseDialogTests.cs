/*
 * Checks that the StoreHouse export dialog restores saved choices from SharedConfig, keeps
 * per-till department rows, filters the department field and runs or cancels the export. Each test
 * gets a fresh temp folder for SharedConfig and export files, and sample.json is loaded into
 * ServerStore as the data source. Private fields and methods of the dialog are reached by
 * reflection through Get and Call, so the string names must match the dialog's members exactly.
 * Serialize builds settings bytes in the same DataContract list format that the dialog's
 * SerializeSettings writes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Brarovo.Framework.Common;
using Brarovo.StoreHouseInterface;
using Brarovo.UI.Common.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using TelteBex;
using Xunit;

namespace Tests
{
    public class ExportToStoreHouseDialogTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        /// <summary>
        /// The order matters here: ServerStore must hold the sample data and SharedConfig must
        /// point into the temp folder before any dialog is built.
        /// </summary>
        public ExportToStoreHouseDialogTests()
        {
            Directory.CreateDirectory(dir);
            ServerStore.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.json"));
            SharedConfig.FileName = Path.Combine(dir, "SharedConfig.xml");
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Reads a private instance field; a misspelled name makes GetField return null, so the
        /// test fails with a NullReferenceException.
        /// </summary>
        private static T Get<T>(object dialog, string field)
        {
            return (T)dialog.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
        }

        /// <summary>
        /// Invokes a private instance method and returns its result; a method that returns void
        /// gives null.
        /// </summary>
        private static object Call(object dialog, string method, params object[] args)
        {
            return dialog.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, args);
        }

        private static List<ExportToStoreHouseConfigurationItem> Rows(ExportToStoreHouseDialog dialog)
        {
            return Get<List<ExportToStoreHouseConfigurationItem>>(dialog, "cashRegisterSettings");
        }

        private static byte[] Serialize(params ExportToStoreHouseConfigurationItem[] items)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractSerializer(typeof(List<ExportToStoreHouseConfigurationItem>)).WriteObject(stream, items.ToList());
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Till 1 has no saved row, so it gets Checked true and the shared department "4"; till 2
        /// keeps its saved False and "9".
        /// </summary>
        [Fact]
        public void OpeningRestoresTheSavedChoicesPeriodAndTillRows()
        {
            SharedConfig.StoreHouseExportMenu = true;
            SharedConfig.StoreHouseExportPath = dir;
            SharedConfig.StoreHouseExportDepartment = "4";
            SharedConfig.StoreHouseExportLastUploadingDate = DateTime.Today.AddDays(-3);
            SharedConfig.StoreHouseExportCashRegisterSettings = Serialize(new ExportToStoreHouseConfigurationItem(false, 2, "9"));
            SharedConfig.Save();
            // The same file name is assigned again before the dialog is opened, and the assertions
            // below expect the values saved above.
            SharedConfig.FileName = SharedConfig.FileName;

            using (var dialog = new ExportToStoreHouseDialog())
            {
                Assert.True(Get<CheckEdit>(dialog, "checkMenu").Checked);
                Assert.False(Get<CheckEdit>(dialog, "checkSales").Checked);
                Assert.Equal(dir, Get<BrarovoTextEdit>(dialog, "textEditFolderPath").EditValue);
                Assert.Equal("4", Get<BrarovoTextEdit>(dialog, "brarovoTextDepartment").EditValue);
                // With the last upload three days ago, the period starts the day after it (today
                // minus 2) and ends today.
                Assert.Equal(DateTime.Today.AddDays(-2), Get<PeriodControl>(dialog, "periodControl").DateFrom);
                Assert.Equal(DateTime.Today, Get<PeriodControl>(dialog, "periodControl").DateTo);
                Assert.True(Get<CheckEdit>(dialog, "checkIndependentSettings").Checked);
                Assert.Equal(new[] { "1 True 4", "2 False 9" }, Rows(dialog).Select(row => row.CashRegister + " " + row.Checked + " " + row.Department));
            }

            // With no last upload date, the test expects the period to start on 2026-03-01. In
            // one-setting mode every till is checked with the shared department, and
            // SerializeSettings returns null.
            SharedConfig.StoreHouseExportLastUploadingDate = null;
            SharedConfig.CashRegisterOneSettings = true;
            using (var dialog = new ExportToStoreHouseDialog())
            {
                Assert.Equal(new DateTime(2026, 3, 1), Get<PeriodControl>(dialog, "periodControl").DateFrom);
                Assert.True(Get<CheckEdit>(dialog, "checkOneSettings").Checked);
                Assert.Equal(new[] { "1 True 4", "2 True 4" }, Rows(dialog).Select(row => row.CashRegister + " " + row.Checked + " " + row.Department));
                Assert.Null(Call(dialog, "SerializeSettings"));
            }
        }

        [Fact]
        public void PerTillRowsAreSavedAndRestored()
        {
            // Till 1 is left untouched, so after the round trip it has an empty department,
            // because the fresh config sets none.
            byte[] saved;
            using (var dialog = new ExportToStoreHouseDialog())
            {
                Rows(dialog)[1].Department = "7";
                Rows(dialog)[1].Checked = false;
                saved = (byte[])Call(dialog, "SerializeSettings");
            }
            SharedConfig.StoreHouseExportCashRegisterSettings = saved;
            using (var dialog = new ExportToStoreHouseDialog())
            {
                Assert.Equal(new[] { "1 True ", "2 False 7" }, Rows(dialog).Select(row => row.CashRegister + " " + row.Checked + " " + row.Department));
            }
        }

        [Fact]
        public void DepartmentTakesZeroToNinetyNineAndSwitchesToOneSetting()
        {
            using (var dialog = new ExportToStoreHouseDialog())
            {
                var department = Get<BrarovoTextEdit>(dialog, "brarovoTextDepartment");
                // The values "123", "-1" and "ab" must all be rejected so that the accepted "5"
                // stays. An empty string is still accepted and clears the field.
                department.EditValue = "5";
                department.EditValue = "123";
                department.EditValue = "-1";
                department.EditValue = "ab";
                Assert.Equal("5", department.EditValue);
                department.EditValue = "";
                Assert.Equal("", department.EditValue);

                // Editing the shared department selects one-setting mode and copies the value,
                // here empty, into every till row.
                Assert.True(Get<CheckEdit>(dialog, "checkOneSettings").Checked);
                Assert.False(Get<CheckEdit>(dialog, "checkIndependentSettings").Checked);
                Assert.All(Rows(dialog), row => Assert.Equal("", row.Department));
            }
        }

        [Fact]
        public void GridEditsSwitchToPerTillModeAndTheRadioBoxesExcludeEachOther()
        {
            using (var dialog = new ExportToStoreHouseDialog())
            {
                // The dialog is shown before the grid cells are read and set.
                dialog.Show();
                var one = Get<CheckEdit>(dialog, "checkOneSettings");
                var each = Get<CheckEdit>(dialog, "checkIndependentSettings");
                Get<BrarovoTextEdit>(dialog, "brarovoTextDepartment").EditValue = "3";
                Assert.True(one.Checked);

                var grid = Get<GridControl>(dialog, "gridSettings");
                // Cell [2, 1] is the department of the second till, which mirrors the shared
                // department "3" until it is edited.
                Assert.Equal("3", grid[2, 1].FormattedValue);
                // Editing one till's department switches to per-till mode, clears the one-setting
                // box and writes the value into that row.
                grid[2, 1].Value = "12";
                Assert.True(each.Checked);
                Assert.False(one.Checked);
                Assert.Equal("12", Rows(dialog)[1].Department);

                // Control.OnClick is protected, so the click on the one-setting box is raised by
                // reflection. The per-till box must then turn off.
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(one, new object[] { EventArgs.Empty });
                Assert.False(each.Checked);
                dialog.Close();
            }
        }

        [Fact]
        public void StartWorkExportsTheCheckedTillsWithTheirDepartmentsUnlessCancelled()
        {
            using (var dialog = new ExportToStoreHouseDialog())
            {
                Get<CheckEdit>(dialog, "checkSales").Checked = true;
                Get<PeriodControl>(dialog, "periodControl").DateFrom = new DateTime(2026, 3, 1);
                Rows(dialog)[0].Department = "6";
                Rows(dialog)[1].Checked = false;
                // The export folder is set through a private field because DoWork reads it there,
                // not from the text box.
                dialog.GetType().GetField("storeHouseExportPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, dir);

                // DoWork is run on the test thread with a plain worker, so it writes the files
                // before returning. Only till 1 is exported, and with its department set to "6".
                var work = new DoWorkEventArgs(null);
                Call(dialog, "DoWork", new BackgroundWorker(), work);
                Assert.False(work.Cancel);
                Assert.Equal(new[] { "Date\tDepart\tOrderNum\tMoney\tSum", "2026-03-01\t6\t1\t11\t8.1" }, File.ReadAllLines(Path.Combine(dir, "Payments.DB")));
                Assert.Equal(new[] { "6\t6\tFalse" }, File.ReadAllLines(Path.Combine(dir, "Departs.DB")).Skip(1));

                Get<CheckEdit>(dialog, "checkMenu").Checked = true;
                File.Delete(Path.Combine(dir, "Payments.DB"));
                // CancelAsync is requested before DoWork starts. DoWork must then set Cancel and
                // write no Payments file, even with menu export also checked.
                var cancelled = new BackgroundWorker { WorkerSupportsCancellation = true };
                cancelled.CancelAsync();
                work = new DoWorkEventArgs(null);
                Call(dialog, "DoWork", cancelled, work);
                Assert.True(work.Cancel);
                Assert.False(File.Exists(Path.Combine(dir, "Payments.DB")));
            }
        }
    }
}
