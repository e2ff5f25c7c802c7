using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

namespace Pelridex.Contacts.WinComponents
{
	public class MemoTraceListener : TraceListener
	{
		TextBox box;
		public MemoTraceListener(TextBox memoBox)
		{
			box = memoBox;
		}

		/// <summary>
		/// Reporting false makes Trace serialize calls to this listener with its global lock.
		/// </summary>
		public override bool IsThreadSafe
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The overloads below append their text themselves and do not call the base ones, which
		/// would append it once more through Write(string) or WriteLine(string). The category is
		/// not shown.
		/// </summary>
		public override void Write(string message, string category)
		{
			ProcessTextDelegate(message);
		}

		public override void Write(object o)
		{
			Exception e = o as Exception;
			if (e != null)
			{
				// Exceptions are expanded into message, source, target site, data and stack trace,
				// each on its own line, rather than relying on ToString.
				ProcessTextDelegate ("Exception Message:" + e.Message + Environment.NewLine +
				"Source:" + e.Source + Environment.NewLine +
				"Target site:" + e.TargetSite + Environment.NewLine +
				"Data:" + e.Data + Environment.NewLine +
				"Stack trace:" + e.StackTrace + Environment.NewLine);
			}
			else
				ProcessTextDelegate(o.ToString());
		}

		public override void Write(string message)
		{
			// These string overloads append directly without calling the base method, so base
			// filtering and indentation handling do not apply here.
			ProcessTextDelegate(message);
		}

		public override void Write(object o, string category)
		{
			ProcessTextDelegate(o.ToString());
		}

		public override void WriteLine(string message, string category)
		{
			// The text box shows just the message plus a line break.
			ProcessTextDelegate(message + Environment.NewLine);
		}

		public override void WriteLine(object o)
		{
			Exception e = o as Exception;
			if (e != null)
			{
				ProcessTextDelegate("Exception Message:" + e.Message + Environment.NewLine +
				"Source:" + e.Source + Environment.NewLine +
				"Target site:" + e.TargetSite + Environment.NewLine +
				"Data:" + e.Data + Environment.NewLine +
				"Stack trace:" + e.StackTrace + Environment.NewLine);
			}
			else
				ProcessTextDelegate(o.ToString() + System.Environment.NewLine);
		}

		public override void WriteLine(string message)
		{
			ProcessTextDelegate(message + System.Environment.NewLine);
		}

		public override void WriteLine(object o, string category)
		{
			ProcessTextDelegate(o.ToString() + System.Environment.NewLine);
		}

		void ProcessTextDelegate(string text)
		{
			if (box.InvokeRequired)
			{
				Action<string> callback = ProcessTextDelegate;
				// Trace calls may come from any thread; BeginInvoke queues the append on the UI
				// thread that owns the text box without waiting, as the UI thread may itself be
				// waiting for the trace lock that this thread holds.
				box.BeginInvoke(callback, text);
			}
			else
				box.AppendText(text);
		}


	}
}
