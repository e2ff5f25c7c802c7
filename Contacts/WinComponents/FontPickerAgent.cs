using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Specialized;

namespace Pelridex.Contacts.WinComponents
{
    /// <summary>
    /// Fills a ComboBox with installed font families that have a Regular style, and draws each name
    /// in its own face.
    /// </summary>
    public class FontPickerAgent
    {
        ComboBox box;
        StringCollection regularFontCollection = new StringCollection();
        
        public FontPickerAgent(ComboBox comboBox)
        {
            foreach (FontFamily aFamily in System.Drawing.FontFamily.Families)
            {
                if (aFamily.IsStyleAvailable(FontStyle.Regular))
                    regularFontCollection.Add(aFamily.Name);
            }

            box = comboBox;
            box.DropDownStyle = ComboBoxStyle.DropDownList;
            // With owner draw, DrawItemHandler paints every item.
            box.DrawMode = DrawMode.OwnerDrawVariable;
            box.DrawItem += new DrawItemEventHandler(DrawItemHandler);

            // The collection is bound, so combo indexes match collection indexes. FontName relies
            // on this.
            box.DataSource = regularFontCollection;
        }

        public string FontName
        {
            get
            {
                // Throws if nothing is selected (index -1).
                return regularFontCollection[box.SelectedIndex];
            }

            set
            {
                // An unknown name falls back to the first font. Mono: a face not installed (e.g.
                // Times New Roman) is looked up as the family it is drawn in.
                int i = regularFontCollection.IndexOf(new Font(value, box.Font.Size).Name);
                if (i >= 0)
                    box.SelectedIndex = i;
                else
                    box.SelectedIndex = 0;
            }
        }


        /// <summary>
        /// e.Index can be -1 when the combo draws with no item, which leaves just the background.
        /// </summary>
        void DrawItemHandler(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0)
                return;
            using (Font font = new Font(regularFontCollection[e.Index], box.Font.Size, FontStyle.Regular))
                e.Graphics.DrawString(regularFontCollection[e.Index], font, Brushes.Black, e.Bounds);
        }


    }
}
