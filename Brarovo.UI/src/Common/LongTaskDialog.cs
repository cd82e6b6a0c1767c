/*
 * Builds a fixed dialog with a marquee bar, a message and a Cancel button around one
 * BackgroundWorker.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Brarovo.UI.Common.Helpers
{
	/// <summary>
	/// Runs DoWork on a BackgroundWorker while it shows a message and a Cancel button that asks the
	/// work to stop. ShowDialog gives OK when the work ends uncancelled and without error.
	/// </summary>
	public class LongTaskDialog : Form
	{
		private readonly BackgroundWorker worker = new BackgroundWorker { WorkerSupportsCancellation = true };
		private readonly Label message = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
		private readonly Button cancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom };

		public LongTaskDialog()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new System.Drawing.Size(320, 100);
			ControlBox = false;
			Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Dock = DockStyle.Top });
			Controls.Add(message);
			Controls.Add(cancel);
			// The button is disabled after one click because the request can't be withdrawn; the
			// work stops only if the DoWork handler checks CancellationPending.
			cancel.Click += (sender, e) =>
			{
				cancel.Enabled = false;
				worker.CancelAsync();
			};
			// An exception thrown by DoWork arrives in e.Error and, like cancellation, gives
			// Cancel; setting DialogResult closes the modal dialog.
			worker.RunWorkerCompleted += (sender, e) =>
				DialogResult = e.Cancelled || e.Error != null ? DialogResult.Cancel : DialogResult.OK;
		}

		public string Caption
		{
			get { return Text; }
			set { Text = value; }
		}

		public string MessageText
		{
			get { return message.Text; }
			set { message.Text = value; }
		}

		public event DoWorkEventHandler DoWork
		{
			add { worker.DoWork += value; }
			remove { worker.DoWork -= value; }
		}

		/// <summary>
		/// Starting here rather than in the constructor means the work begins only once the dialog
		/// is on screen.
		/// </summary>
		protected override void OnShown(System.EventArgs e)
		{
			base.OnShown(e);
			worker.RunWorkerAsync();
		}

		/// <summary>
		/// Every close is refused while the worker runs; IsBusy is already false when
		/// RunWorkerCompleted is raised, so the close from DialogResult goes through.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			e.Cancel = worker.IsBusy;
		}
	}
}
