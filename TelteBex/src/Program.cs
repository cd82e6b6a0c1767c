using System;
using System.IO;
using System.Windows.Forms;
using Brarovo.Framework.Common;

namespace TelteBex
{
    public static class Program
    {
        /// <summary>
        /// Loads the server data file named on the command line (the sample by default) and shows
        /// the export dialog.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(Program).Assembly));
            ServerStore.Load(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.json"));
            Application.EnableVisualStyles();
            using (var dialog = new ExportToStoreHouseDialog())
                dialog.ShowDialog();
        }
    }
}
