/*
 * The dialog copies Form1's public settings fields into its controls when it is built, and writes
 * them back only when OK is pressed, after which Form1 rechecks the licence and saves to the
 * registry. Cancel only closes, so edits are dropped. Home, Refresh and Exit close the dialog
 * first and then call Form1 to act. The dialog keeps no copy of the settings; it reads and writes
 * Form1's fields directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mbrowser
{
	// The options dialog that Form1's menu button opens: the settings of the registry,
	// the licence state, the network address, and Home, Refresh and Exit.
	public class optionForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The Form1 whose fields the constructor reads and okknap_Click writes back.
		/// </summary>
		private Form1 mother;

		public optionForm(Form1 m)
		{
			this.mother = m;
			// Must run before the fields are filled, because the text boxes and check boxes are
			// created inside it.
			InitializeComponent();

			this.textBoxHome.Text = mother.param_start_page;
			this.textBoxCompany.Text = mother.param_company;
			this.textBoxLickey.Text = mother.param_lickey;
			this.textBoxFontsize.Text = System.Convert.ToString(mother.param_fontsize);
			this.textBoxCachesize.Text = System.Convert.ToString(mother.param_cache_size);
			this.checkBoxWrap.Checked = mother.param_wrap;
			this.checkBoxMeta.Checked = mother.param_meta;
			this.checkBoxXbg.Checked = mother.param_x_background;
			this.checkBoxKeyboard.Checked = mother.param_always_keyboard_icon;
			this.checkBoxImages.Checked = mother.param_show_images;
			this.checkBoxArrow.Checked = mother.param_arrow_scroll;
			this.checkBoxScroll.Checked = mother.param_allow_scroll;
			this.checkBoxAutoenter.Checked = mother.param_auto_enter;
			this.checkBoxAutotab.Checked = mother.param_auto_tab;
			this.checkBoxAutoconnect.Checked = mother.param_auto_connect;

			// The label is set only here, so the result of a key entered in this dialog shows the
			// next time the dialog is opened.
			if (mother.license_ok == true)
				this.labelLicense.Text = "Licensed, type " + mother.lictype;
			else
				this.labelLicense.Text = "Unlicensed: for demo purposes only";

			// A missing first address gives "no network", one address is shown alone, and a second
			// address is appended after a comma.
			if (mother.network_online_ip == null)
				this.labelNetwork.Text = "IP: no network";
			else if (mother.network_online_ip2 == null)
				this.labelNetwork.Text = "IP: " + mother.network_online_ip;
			else
				this.labelNetwork.Text = "IP: " + mother.network_online_ip + ", " + mother.network_online_ip2;
		}

		/// <summary>
		/// Every field is written before check_license and save_registry, so both work on the new
		/// values.
		/// </summary>
		private void okknap_Click(object sender, System.EventArgs e)
		{
			mother.param_start_page = this.textBoxHome.Text;
			mother.param_company = this.textBoxCompany.Text;
			mother.param_lickey = this.textBoxLickey.Text;
			// Text that is not a base-10 integer falls back to 10, so "12" gives 12 and "12pt"
			// gives 10.
			try { mother.param_fontsize = Convert.ToInt32(this.textBoxFontsize.Text, 10); }
			catch (Exception e3) { mother.param_fontsize = 10; }
			// Bad text here falls back to 1 in the same way.
			try { mother.param_cache_size = Convert.ToInt32(this.textBoxCachesize.Text, 10); }
			catch (Exception e3) { mother.param_cache_size = 1; }
			mother.param_wrap = this.checkBoxWrap.Checked;
			mother.param_meta = this.checkBoxMeta.Checked;
			mother.param_x_background = this.checkBoxXbg.Checked;
			mother.param_always_keyboard_icon = this.checkBoxKeyboard.Checked;
			mother.param_show_images = this.checkBoxImages.Checked;
			mother.param_arrow_scroll = this.checkBoxArrow.Checked;
			mother.param_allow_scroll = this.checkBoxScroll.Checked;
			mother.param_auto_enter = this.checkBoxAutoenter.Checked;
			mother.param_auto_tab = this.checkBoxAutotab.Checked;
			mother.param_auto_connect = this.checkBoxAutoconnect.Checked;
			// The licence is checked against the key just stored, before anything is saved.
			mother.check_license();
			mother.save_registry();
			Close();
		}

		/// <summary>
		/// Closing without copying anything back discards every edit made in the dialog.
		/// </summary>
		private void cancelknap_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void homeknap_Click(object sender, System.EventArgs e)
		{
			// The dialog is shut before Form1 loads the page, and settings edited without pressing
			// OK are not applied.
			Close();
			mother.load_start_page();
		}

		private void refreshknap_Click(object sender, System.EventArgs e)
		{
			Close();
			mother.refresh_page();
		}

		/// <summary>
		/// The dialog closes itself and then hands the rest to Form1's close_from_menu.
		/// </summary>
		private void exitknap_Click(object sender, System.EventArgs e)
		{
			Close();
			mother.close_from_menu();
		}

		#region Windows Form Designer generated code

		private System.Windows.Forms.Label labelHome;
		private System.Windows.Forms.TextBox textBoxHome;
		private System.Windows.Forms.Label labelCompany;
		private System.Windows.Forms.TextBox textBoxCompany;
		private System.Windows.Forms.Label labelLickey;
		private System.Windows.Forms.TextBox textBoxLickey;
		private System.Windows.Forms.Label labelFontsize;
		private System.Windows.Forms.TextBox textBoxFontsize;
		private System.Windows.Forms.Label labelCachesize;
		private System.Windows.Forms.TextBox textBoxCachesize;
		private System.Windows.Forms.CheckBox checkBoxWrap;
		private System.Windows.Forms.CheckBox checkBoxMeta;
		private System.Windows.Forms.CheckBox checkBoxXbg;
		private System.Windows.Forms.CheckBox checkBoxKeyboard;
		private System.Windows.Forms.CheckBox checkBoxImages;
		private System.Windows.Forms.CheckBox checkBoxArrow;
		private System.Windows.Forms.CheckBox checkBoxScroll;
		private System.Windows.Forms.CheckBox checkBoxAutoenter;
		private System.Windows.Forms.CheckBox checkBoxAutotab;
		private System.Windows.Forms.CheckBox checkBoxAutoconnect;
		private System.Windows.Forms.Label labelLicense;
		private System.Windows.Forms.Label labelNetwork;
		private System.Windows.Forms.Button okknap;
		private System.Windows.Forms.Button cancelknap;
		private System.Windows.Forms.Button exitknap;
		private System.Windows.Forms.Button homeknap;
		private System.Windows.Forms.Button refreshknap;

		/// <summary>
		/// Places every control at a fixed pixel position on a 240 by 300 client area. OK, Cancel
		/// and Exit share one row, with Home and Refresh on the row below. AutoScroll lets the form
		/// scroll when it is smaller than its controls.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelHome = new System.Windows.Forms.Label();
			this.textBoxHome = new System.Windows.Forms.TextBox();
			this.labelCompany = new System.Windows.Forms.Label();
			this.textBoxCompany = new System.Windows.Forms.TextBox();
			this.labelLickey = new System.Windows.Forms.Label();
			this.textBoxLickey = new System.Windows.Forms.TextBox();
			this.labelFontsize = new System.Windows.Forms.Label();
			this.textBoxFontsize = new System.Windows.Forms.TextBox();
			this.labelCachesize = new System.Windows.Forms.Label();
			this.textBoxCachesize = new System.Windows.Forms.TextBox();
			this.checkBoxWrap = new System.Windows.Forms.CheckBox();
			this.checkBoxMeta = new System.Windows.Forms.CheckBox();
			this.checkBoxXbg = new System.Windows.Forms.CheckBox();
			this.checkBoxKeyboard = new System.Windows.Forms.CheckBox();
			this.checkBoxImages = new System.Windows.Forms.CheckBox();
			this.checkBoxArrow = new System.Windows.Forms.CheckBox();
			this.checkBoxScroll = new System.Windows.Forms.CheckBox();
			this.checkBoxAutoenter = new System.Windows.Forms.CheckBox();
			this.checkBoxAutotab = new System.Windows.Forms.CheckBox();
			this.checkBoxAutoconnect = new System.Windows.Forms.CheckBox();
			this.labelLicense = new System.Windows.Forms.Label();
			this.labelNetwork = new System.Windows.Forms.Label();
			this.okknap = new System.Windows.Forms.Button();
			this.cancelknap = new System.Windows.Forms.Button();
			this.exitknap = new System.Windows.Forms.Button();
			this.homeknap = new System.Windows.Forms.Button();
			this.refreshknap = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelHome, textBoxHome
			// 
			this.labelHome.Location = new System.Drawing.Point(4, 6);
			this.labelHome.Size = new System.Drawing.Size(72, 20);
			this.labelHome.Text = "Home page";
			this.textBoxHome.Location = new System.Drawing.Point(78, 4);
			this.textBoxHome.Name = "textBoxHome";
			this.textBoxHome.Size = new System.Drawing.Size(158, 21);
			this.textBoxHome.TabIndex = 0;
			// 
			// labelCompany, textBoxCompany
			// 
			this.labelCompany.Location = new System.Drawing.Point(4, 30);
			this.labelCompany.Size = new System.Drawing.Size(72, 20);
			this.labelCompany.Text = "Company";
			this.textBoxCompany.Location = new System.Drawing.Point(78, 28);
			this.textBoxCompany.Name = "textBoxCompany";
			this.textBoxCompany.Size = new System.Drawing.Size(158, 21);
			this.textBoxCompany.TabIndex = 1;
			// 
			// labelLickey, textBoxLickey
			// 
			this.labelLickey.Location = new System.Drawing.Point(4, 54);
			this.labelLickey.Size = new System.Drawing.Size(72, 20);
			this.labelLickey.Text = "Licence key";
			this.textBoxLickey.Location = new System.Drawing.Point(78, 52);
			this.textBoxLickey.Name = "textBoxLickey";
			this.textBoxLickey.Size = new System.Drawing.Size(158, 21);
			this.textBoxLickey.TabIndex = 2;
			// 
			// labelFontsize, textBoxFontsize, labelCachesize, textBoxCachesize
			// 
			this.labelFontsize.Location = new System.Drawing.Point(4, 78);
			this.labelFontsize.Size = new System.Drawing.Size(72, 20);
			this.labelFontsize.Text = "Font size";
			this.textBoxFontsize.Location = new System.Drawing.Point(78, 76);
			this.textBoxFontsize.Name = "textBoxFontsize";
			this.textBoxFontsize.Size = new System.Drawing.Size(36, 21);
			this.textBoxFontsize.TabIndex = 3;
			this.labelCachesize.Location = new System.Drawing.Point(120, 78);
			this.labelCachesize.Size = new System.Drawing.Size(78, 20);
			this.labelCachesize.Text = "Cache (MB)";
			this.textBoxCachesize.Location = new System.Drawing.Point(200, 76);
			this.textBoxCachesize.Name = "textBoxCachesize";
			this.textBoxCachesize.Size = new System.Drawing.Size(36, 21);
			this.textBoxCachesize.TabIndex = 4;
			// 
			// the switches
			// 
			this.checkBoxWrap.Location = new System.Drawing.Point(4, 100);
			this.checkBoxWrap.Size = new System.Drawing.Size(114, 20);
			this.checkBoxWrap.Name = "checkBoxWrap";
			this.checkBoxWrap.Text = "Wrap text";
			this.checkBoxMeta.Location = new System.Drawing.Point(122, 100);
			this.checkBoxMeta.Size = new System.Drawing.Size(114, 20);
			this.checkBoxMeta.Name = "checkBoxMeta";
			this.checkBoxMeta.Text = "Meta config";
			this.checkBoxXbg.Location = new System.Drawing.Point(4, 120);
			this.checkBoxXbg.Size = new System.Drawing.Size(114, 20);
			this.checkBoxXbg.Name = "checkBoxXbg";
			this.checkBoxXbg.Text = "x to background";
			this.checkBoxKeyboard.Location = new System.Drawing.Point(122, 120);
			this.checkBoxKeyboard.Size = new System.Drawing.Size(114, 20);
			this.checkBoxKeyboard.Name = "checkBoxKeyboard";
			this.checkBoxKeyboard.Text = "Keyboard icon";
			this.checkBoxImages.Location = new System.Drawing.Point(4, 140);
			this.checkBoxImages.Size = new System.Drawing.Size(114, 20);
			this.checkBoxImages.Name = "checkBoxImages";
			this.checkBoxImages.Text = "Images";
			this.checkBoxArrow.Location = new System.Drawing.Point(122, 140);
			this.checkBoxArrow.Size = new System.Drawing.Size(114, 20);
			this.checkBoxArrow.Name = "checkBoxArrow";
			this.checkBoxArrow.Text = "Arrows scroll";
			this.checkBoxScroll.Location = new System.Drawing.Point(4, 160);
			this.checkBoxScroll.Size = new System.Drawing.Size(114, 20);
			this.checkBoxScroll.Name = "checkBoxScroll";
			this.checkBoxScroll.Text = "Drag to scroll";
			this.checkBoxAutoenter.Location = new System.Drawing.Point(122, 160);
			this.checkBoxAutoenter.Size = new System.Drawing.Size(114, 20);
			this.checkBoxAutoenter.Name = "checkBoxAutoenter";
			this.checkBoxAutoenter.Text = "Autoenter";
			this.checkBoxAutotab.Location = new System.Drawing.Point(4, 180);
			this.checkBoxAutotab.Size = new System.Drawing.Size(114, 20);
			this.checkBoxAutotab.Name = "checkBoxAutotab";
			this.checkBoxAutotab.Text = "Autotab";
			this.checkBoxAutoconnect.Location = new System.Drawing.Point(122, 180);
			this.checkBoxAutoconnect.Size = new System.Drawing.Size(114, 20);
			this.checkBoxAutoconnect.Name = "checkBoxAutoconnect";
			this.checkBoxAutoconnect.Text = "Autoconnect";
			// 
			// labelLicense, labelNetwork
			// 
			this.labelLicense.Location = new System.Drawing.Point(4, 204);
			this.labelLicense.Name = "labelLicense";
			this.labelLicense.Size = new System.Drawing.Size(232, 18);
			this.labelNetwork.Location = new System.Drawing.Point(4, 222);
			this.labelNetwork.Name = "labelNetwork";
			this.labelNetwork.Size = new System.Drawing.Size(232, 18);
			// 
			// okknap, cancelknap, exitknap, homeknap, refreshknap
			// 
			this.okknap.Location = new System.Drawing.Point(4, 244);
			this.okknap.Name = "okknap";
			this.okknap.Size = new System.Drawing.Size(72, 24);
			this.okknap.Text = "OK";
			this.okknap.Click += new System.EventHandler(this.okknap_Click);
			this.cancelknap.Location = new System.Drawing.Point(84, 244);
			this.cancelknap.Name = "cancelknap";
			this.cancelknap.Size = new System.Drawing.Size(72, 24);
			this.cancelknap.Text = "Cancel";
			this.cancelknap.Click += new System.EventHandler(this.cancelknap_Click);
			this.exitknap.Location = new System.Drawing.Point(164, 244);
			this.exitknap.Name = "exitknap";
			this.exitknap.Size = new System.Drawing.Size(72, 24);
			this.exitknap.Text = "Exit";
			this.exitknap.Click += new System.EventHandler(this.exitknap_Click);
			this.homeknap.Location = new System.Drawing.Point(4, 272);
			this.homeknap.Name = "homeknap";
			this.homeknap.Size = new System.Drawing.Size(72, 24);
			this.homeknap.Text = "Home";
			this.homeknap.Click += new System.EventHandler(this.homeknap_Click);
			this.refreshknap.Location = new System.Drawing.Point(84, 272);
			this.refreshknap.Name = "refreshknap";
			this.refreshknap.Size = new System.Drawing.Size(72, 24);
			this.refreshknap.Text = "Refresh";
			this.refreshknap.Click += new System.EventHandler(this.refreshknap_Click);
			// 
			// optionForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 300);
			this.Controls.Add(this.labelHome);
			this.Controls.Add(this.textBoxHome);
			this.Controls.Add(this.labelCompany);
			this.Controls.Add(this.textBoxCompany);
			this.Controls.Add(this.labelLickey);
			this.Controls.Add(this.textBoxLickey);
			this.Controls.Add(this.labelFontsize);
			this.Controls.Add(this.textBoxFontsize);
			this.Controls.Add(this.labelCachesize);
			this.Controls.Add(this.textBoxCachesize);
			this.Controls.Add(this.checkBoxWrap);
			this.Controls.Add(this.checkBoxMeta);
			this.Controls.Add(this.checkBoxXbg);
			this.Controls.Add(this.checkBoxKeyboard);
			this.Controls.Add(this.checkBoxImages);
			this.Controls.Add(this.checkBoxArrow);
			this.Controls.Add(this.checkBoxScroll);
			this.Controls.Add(this.checkBoxAutoenter);
			this.Controls.Add(this.checkBoxAutotab);
			this.Controls.Add(this.checkBoxAutoconnect);
			this.Controls.Add(this.labelLicense);
			this.Controls.Add(this.labelNetwork);
			this.Controls.Add(this.okknap);
			this.Controls.Add(this.cancelknap);
			this.Controls.Add(this.exitknap);
			this.Controls.Add(this.homeknap);
			this.Controls.Add(this.refreshknap);
			this.Name = "optionForm";
			this.Text = "mBrowser options";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
