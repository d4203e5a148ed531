using System;
using System.Drawing;
using System.Windows.Forms;

namespace mbrowser
{
	// A toolbar button of Form1: its Image drawn over its background colour; a tap raises Click.
	public class ImageButton : System.Windows.Forms.Control
	{
		public Image Image = null;
		private Color color_bg = Color.White;

		public void set_bg(Color c)
		{
			this.color_bg = c;
			this.Invalidate();
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			using (SolidBrush br = new SolidBrush(this.color_bg))
			{
				e.Graphics.FillRectangle(br, this.ClientRectangle);
			}
			if (this.Image != null)
				e.Graphics.DrawImage(this.Image, 0, 0, this.Image.Width, this.Image.Height);
			base.OnPaint(e);
		}
	}
}
