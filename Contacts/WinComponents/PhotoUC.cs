using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// Shows the images of a contact's photo fields, each zoomed to the size of the control.
	/// </summary>
	public class PhotoUC : UserControl
	{
		FlowLayoutPanel panel = new FlowLayoutPanel();
		List<string> imagePaths = new List<string>();

		public PhotoUC()
		{
			panel.Dock = DockStyle.Fill;
			panel.AutoScroll = true;
			this.Controls.Add(panel);
		}

		/// <summary>
		/// A file name without a rooted path is taken from defaultFolder.
		/// </summary>
		public void AssignImages(StringCollection photos, string defaultFolder)
		{
			imagePaths.Clear();
			foreach (string photo in photos)
				imagePaths.Add(Path.IsPathRooted(photo) ? photo : Path.Combine(defaultFolder, photo));
		}

		/// <summary>
		/// Replaces the shown images. A file that does not exist shows as its path.
		/// </summary>
		public void ShowImages()
		{
			while (panel.Controls.Count > 0)
			{
				PictureBox shown = panel.Controls[0] as PictureBox;
				if (shown != null)
					shown.Image.Dispose();
				panel.Controls[0].Dispose();
			}

			Size size = new Size(Math.Max(16, panel.ClientSize.Width - SystemInformation.VerticalScrollBarWidth),
				Math.Max(16, panel.ClientSize.Height - 8));
			foreach (string path in imagePaths)
			{
				if (File.Exists(path))
				{
					PictureBox box = new PictureBox();
					box.Size = size;
					box.SizeMode = PictureBoxSizeMode.Zoom;
					// A copy, so the file is not kept locked while shown.
					using (Image image = Image.FromFile(path))
						box.Image = new Bitmap(image);
					panel.Controls.Add(box);
				}
				else
					panel.Controls.Add(new Label() { Text = path, AutoSize = true });
			}
		}
	}
}
