using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// One window for two exclusive uses: the log, which shows the trace output from the creation of
	/// the form on, and a progress bar with a status line. A user close only hides it, so the
	/// form can be shown again.
	/// </summary>
	public class FmProgress : Form
	{
		TextBox memo = new TextBox();
		Panel progressPanel = new Panel();
		ProgressBar progressBar = new ProgressBar();
		Label lblStatus = new Label();
		MemoTraceListener listener;

		public FmProgress()
		{
			this.ClientSize = new Size(420, 300);

			memo.Name = "memo";
			memo.Dock = DockStyle.Fill;
			memo.Multiline = true;
			memo.ReadOnly = true;
			memo.ScrollBars = ScrollBars.Both;

			progressPanel.Dock = DockStyle.Top;
			progressPanel.Height = 52;
			progressBar.Dock = DockStyle.Top;
			lblStatus.Name = "lblStatus";
			lblStatus.Dock = DockStyle.Fill;
			progressPanel.Controls.Add(lblStatus);
			progressPanel.Controls.Add(progressBar);

			this.Controls.Add(memo);
			this.Controls.Add(progressPanel);

			listener = new MemoTraceListener(memo);
			Trace.Listeners.Add(listener);
		}

		/// <summary>
		/// True shows the progress bar and status, false the log.
		/// </summary>
		public bool ForProgress
		{
			set
			{
				progressPanel.Visible = value;
				memo.Visible = !value;
				this.ClientSize = new Size(this.ClientSize.Width, value ? progressPanel.Height : 300);
			}
		}

		public int Maximum
		{
			get { return progressBar.Maximum; }
			set { progressBar.Maximum = value; }
		}

		public int Value
		{
			get { return progressBar.Value; }
			set { progressBar.Value = value; }
		}

		public string StatusText
		{
			set { lblStatus.Text = value; }
		}

		public void Increment(int step)
		{
			progressBar.Increment(step);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				this.Hide();
			}
			base.OnFormClosing(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Trace.Listeners.Remove(listener);
			base.Dispose(disposing);
		}
	}
}
