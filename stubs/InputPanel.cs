// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the soft keyboard of Windows CE,
// which is not to be had here: it keeps Enabled and raises EnabledChanged, and shows nothing.
using System;
using System.ComponentModel;

namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel : Component
	{
		private bool is_enabled = false;

		public event EventHandler EnabledChanged;

		public bool Enabled
		{
			get { return this.is_enabled; }
			set
			{
				if (this.is_enabled == value)
					return;
				this.is_enabled = value;
				if (this.EnabledChanged != null)
					this.EnabledChanged(this, EventArgs.Empty);
			}
		}
	}
}
