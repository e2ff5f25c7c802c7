/*
 * A multiline text box that edits the Memo of a Section. Setting Model copies the memo into the
 * text, and every text change writes it back. Tab and Shift+Tab raise TabLeave or ShiftTabLeave
 * instead of moving focus or typing a tab.
 */
namespace Pelridex.Contacts.WinComponents
{
	using System;
	using System.Windows.Forms;

	public class SectionMemo : TextBox
	{
		private Section model;

		public SectionMemo()
		{
			Init();
		}

		private void Init()
		{
			this.Multiline = true;
			this.Left = 24;
			this.TextChanged += new EventHandler(memoTextBox_TextChanged);
			this.PreviewKeyDown += new PreviewKeyDownEventHandler(memoTextBox_PreviewKeyDown);
			this.KeyDown+=new KeyEventHandler(memoTextBox_KeyDown);
		}

		public SectionMemo(int width, int height)
		{
			this.Width = width;
			this.Height = height;
			Init();
		}

		void memoTextBox_TextChanged(object sender, EventArgs e)
		{
			model.Memo = this.Text;
		}

		public Section Model
		{
			get
			{
				return model;
			}
			set
			{
				model = value;
				// This raises TextChanged, which writes the same memo back to the new model.
				this.Text = model.Memo;
			}
		}

		void memoTextBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Tab)
			{
				// This keeps Tab from moving focus, so subscribers decide where focus goes;
				// KeyDown then suppresses the tab character.
				e.IsInputKey = true;
				if (e.Shift)
				{
					if (shiftTabLeave != null)
						shiftTabLeave(this, null);
				}
				else if (tabLeave != null)
					tabLeave(this, null);

			}
		}

		EventHandler tabLeave;
		EventHandler shiftTabLeave;

		public event EventHandler TabLeave
		{
				add {
					tabLeave += value;
				}
				remove {
					tabLeave -= value;
				}
		}

		public event EventHandler ShiftTabLeave
		{
				add {
					shiftTabLeave += value;
				}
				remove {
					shiftTabLeave -= value;
				}
		}

		void memoTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Tab)
			{
				e.SuppressKeyPress = true;
			}
		}
	}
}
