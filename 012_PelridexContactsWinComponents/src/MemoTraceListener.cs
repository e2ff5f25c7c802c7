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

		public override void Write(string message, string category)
		{
			base.Write(message, category);
			ProcessTextDelegate(message);
		}

		public override void Write(object o)
		{
			base.Write(o);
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
			base.Write(o, category);
			ProcessTextDelegate(o.ToString());
		}

		public override void WriteLine(string message, string category)
		{
			base.WriteLine(message, category);
			// The category is passed to the base only; the text box shows just the message plus a
			// line break.
			ProcessTextDelegate(message + Environment.NewLine);
		}

		public override void WriteLine(object o)
		{
			base.WriteLine(o);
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
			base.WriteLine(o, category);
			ProcessTextDelegate(o.ToString() + System.Environment.NewLine);
		}

		void ProcessTextDelegate(string text)
		{
			if (box.InvokeRequired)
			{
				Action<string> ad = ProcessTextDelegate;
				// Trace calls may come from any thread; Invoke marshals the append onto the UI
				// thread that owns the text box and blocks until it is done.
				box.Invoke(ad, text);
			}
			else
				box.AppendText(text);
		}


	}
}
