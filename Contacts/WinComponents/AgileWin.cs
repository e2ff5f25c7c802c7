using System;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// A control hosted in a CommonForm under a title; FormFactory keeps one per window.
	/// </summary>
	public class AgileWin<T> : IDisposable where T : Control
	{
		public AgileWin(CommonForm form, T context, string title)
		{
			Form = form;
			Context = context;
			form.AddControl(context, title);
		}

		public CommonForm Form { get; private set; }

		public T Context { get; private set; }

		public void ShowUp()
		{
			Form.ShowUp();
		}

		/// <summary>
		/// Disposing the form disposes the hosted control with it.
		/// </summary>
		public void Dispose()
		{
			Form.Dispose();
		}
	}
}
