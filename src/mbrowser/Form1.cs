using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.Threading;
using System.IO;
using System.Text;
using System.Reflection;
using Microsoft.Win32;
using System.Security.Cryptography;
using Symbol.Barcode2;
using System.Runtime.InteropServices;
using System.Net;

namespace mbrowser
{
	public class Form1 : System.Windows.Forms.Form
	{
	    const bool JANLOG = false;
	    const bool JANLOG2 = false;
		const bool JANLOG3 = false;

		/// <summary>
		/// Set by abort_connection and cleared again by every new navigation.
		/// </summary>
		public bool abort_flag = false;

		/// <summary>
		/// Cleared just before each parse; if it is true after build_tree returns, OnTimer writes
		/// all settings to the registry.
		/// </summary>
		public bool saveconfig_flag = false;
		/// <summary>
		/// Holds the result of the last check_license call; while it is false, show_demo_dialog
		/// counts navigations and shows the unlicensed notice from time to time.
		/// </summary>
		public bool license_ok = false;
		public bool param_auto_connect = false;
		public bool param_auto_enter = false;
		public bool param_auto_tab = false;
		public bool param_wrap = false;
		/// <summary>
		/// When true, the exit button minimizes the window and sets has_been_minimized instead of
		/// closing the form.
		/// </summary>
		public bool param_x_background = false;
		public bool param_always_keyboard_icon = false;
		/// <summary>
		/// Tells OnGotFocus to restore the full-screen layout and show the toolbar once the
		/// minimized window comes back.
		/// </summary>
		public bool has_been_minimized = false;
		/// <summary>
		/// When true, Up/Down scroll by SCROLL_SIZE pixels, and so do Left/Right when no item is
		/// selected; when false, Up/Down step between hyperlink ids.
		/// </summary>
		public bool param_arrow_scroll = false;

		/// <summary>
		/// Pixels moved per arrow-key scroll step; load_knapper also uses it as a starting offset
		/// for buttons.
		/// </summary>
		private int SCROLL_SIZE = 80;

		/// <summary>
		/// Environment.TickCount of the last character in a fast burst of typed characters, or 0
		/// when no burst is being timed; OnTimer uses it with barcode_antal_bytes_received to treat
		/// such a burst like a finished scan.
		/// </summary>
		private long barcode_time = 0;
		private int barcode_antal_bytes_received = 0;

		/// <summary>
		/// Items from htmlparser.build_tree, each an htmldims in page coordinates where ypos is the
		/// bottom edge and ypos - height the top; null until the first parse.
		/// </summary>
		public System.Collections.ArrayList htmllist = null;

		/// <summary>
		/// The 100 ms timer drives the job queue, the toolbar countdown and burst detection; the 2
		/// s timer below checks the network and the deferred close.
		/// </summary>
		System.Windows.Forms.Timer mytimer = null;
		System.Windows.Forms.Timer mytimer_network = null;
		private int max_jobs_in_array = 1;
		/// <summary>
		/// Reset to -1 before each parse; nextHyperlink wraps selectedHyperlink back to 0 once it
		/// has reached this value.
		/// </summary>
		public int hyperlinkId = 0;
		/// <summary>
		/// View offsets: nPosY is the number of pixels scrolled down and stays &gt;= 0; nPosX is
		/// the negated horizontal scroll and stays &lt;= 0. A page point (x, y) is drawn at screen
		/// (x + nPosX, y - nPosY).
		/// </summary>
		private int nPosY = 0;
		private int nPosX = 0;
		/// <summary>
		/// last_mouse_* is the previous drag position used for move deltas; click_last_mouse_* is
		/// the pen-down point that OnMouseUp uses to decide whether the gesture was a tap.
		/// </summary>
		private int last_mouse_x = 0;
		private int last_mouse_y = 0;
		private int click_last_mouse_x = 0;
		private int click_last_mouse_y = 0;
		/// <summary>
		/// cache_dir holds downloaded page files and is emptied before each page download;
		/// cache_dir_images is its images subfolder, where files are named by URL hash and removed
		/// at startup or when the folder grows past param_cache_size.
		/// </summary>
		private string cache_dir = "";
		private string cache_dir_images = "";

		/// <summary>
		/// Rebuilt on every paint: the selected text link, text field, button or checkbox that was
		/// drawn, otherwise null. Keys, scans and Enter act only on this item, so a selected item
		/// that is scrolled out of view gets no input.
		/// </summary>
		private htmldims input_item = null;

		/// <summary>
		/// Set by close_from_menu; the network timer closes the form on its next tick, up to 2 s
		/// later.
		/// </summary>
		private bool my_close_flag = false;

		private ImageButton moreKnap;
		private ImageButton keyboardKnap;
		private ImageButton backKnap;
		private ImageButton menuKnap;
		private ImageButton zoomKnap;

		/// <summary>
		/// Created once, at the first paint, at screen_width by screen_height; each paint draws
		/// here and then copies the whole bitmap to clientDC in one DrawImage.
		/// </summary>
		private Bitmap offScreenBmp;
		private Graphics offScreenDC;
		public Graphics clientDC;

		/// <summary>
		/// Starts at 3, so the first unlicensed notice appears on the third navigation and then on
		/// every sixth one.
		/// </summary>
		private int democount = 3;
		private const int MAX_JOBS_ACTIVE = 5;
		private const int REAL_MAX_JOBS = 500;

		/// <summary>
		/// One download slot: state is a STATE_* value and typer a TYPE_* value; a non-null
		/// post_data turns the request into a POST; filename is where the response was saved;
		/// webRequest is the request in flight and also tells which request a callback belongs to.
		/// </summary>
		public struct jobs
		{
			public int state;
			public string url;
			public string filename;
			public int typer;
			public string post_data;
			public System.Net.HttpWebRequest webRequest;
		}

		public string param_company = "";
		public string param_lickey = "";
		public string lictype = "";
		/// <summary>
		/// Image cache limit in megabytes; 1 means the image folder is cleared once its files total
		/// more than 1,048,576 bytes.
		/// </summary>
		public int param_cache_size = 1;
		/// <summary>
		/// When true, cached images are scaled down to fit within the screen before they are
		/// returned.
		/// </summary>
		public bool param_limit_images = true;
		public int param_max_images = 10;
		public bool param_show_images = true;
		public bool param_meta = true;
		public string param_start_page = "http://kestrel.example";
		public int param_fontsize = 10;
		public bool param_allow_scroll = true;
		/// <summary>
		/// Sets the size of the placeholder image, which is scaled to fit a square of 2 x
		/// fontheight.
		/// </summary>
		public int fontheight = 8;
		/// <summary>
		/// Slot lifecycle: NOTUSED, then LOAD (queued), LOADING (request sent), then DONE, FAILED
		/// or CAB_READY set by end_job; a page slot then goes through PARSING to DISPLAY_IT.
		/// Putting the page slot back to DONE makes the timer parse the saved file again.
		/// </summary>
		private int STATE_NOTUSED = 0;
		private int STATE_LOAD = 1;
		private int STATE_LOADING = 2;
		private int STATE_FAILED = 3;
		private int STATE_DONE = 4;
		private int STATE_PARSING = 5;
		private int STATE_DISPLAY_IT = 6;
		private int STATE_CAB_READY = 7;
		private int TYPE_HTML = 1;
		private int TYPE_IMG = 2;
		private int TYPE_CSS = 3;
		/// <summary>
		/// Up to 8 page URLs with the most recent last; OnTimer appends after each parse unless the
		/// URL equals the last entry.
		/// </summary>
		private System.Collections.ArrayList url_history = new System.Collections.ArrayList();
		/// <summary>
		/// baseurl is the final response URL up to its last '/' and resolves relative links;
		/// serverurl is scheme plus host and resolves links that start with '/'. Only page
		/// responses update them.
		/// </summary>
		private String baseurl = "";
		private String serverurl = "";

		/// <summary>
		/// Slot 0 (HTML_JOB) is always the page; image jobs take the first free slot from index 1
		/// upward.
		/// </summary>
		private jobs[] todolist = new jobs[REAL_MAX_JOBS];
		private int HTML_JOB = 0;

		public Color color_bg = Color.White;
		public int screen_width = 320;
		public int screen_height = 320;

		private int MAX_DISC_TO_USE = 1024000;
		/// <summary>
		/// Set during paint to the ypos of the last item drawn.
		/// </summary>
		private int maxPageHeight = 320;
		/// <summary>
		/// hyperlinkId of the highlighted item, or -1 when nothing is selected.
		/// </summary>
		private int selectedHyperlink = -1;
		private API myScanSampleAPI = null;
		private Barcode2.OnScanHandler myScanNotifyHandler = null;
		private bool isBarcodeInitiated = false;

		/// <summary>
		/// Timer ticks (100 ms each) that the full toolbar stays visible: it starts at 10 (1 s),
		/// and user actions set it to 30 (3 s). At 0 the toolbar collapses to the "more" button,
		/// and it counts down only while the URL box is unfocused and not empty.
		/// </summary>
		private int knap_all_flag_countdown = 10;

		/// <summary>
		/// Both flags are false until the first network tick, so is_connected_maybe answers true
		/// until a lookup has actually failed.
		/// </summary>
		private bool network_online_failed = false;
		private bool network_online = false;
		public string network_online_ip = null;
		public string network_online_ip2 = null;

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
		}

		/// <summary>
		/// Coming back after a minimize, the form restores the full-screen bounds and shows the
		/// toolbar for 3 s.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			if (has_been_minimized == true)
			{
				has_been_minimized = false;
				enter_FullScreen();
				knap_all_flag_countdown = 30;
				update_knap_states();
			}
			base.OnGotFocus(e);
		}

		private void Form1_WindowStateTrigger(Object sender, EventArgs e)
		{
        }

		public Form1()
		{
			// Order matters: load_registry must run before the parameters it fills are used for
			// the track bar value, the URL box and check_license, and load_knapper needs the
			// full-screen size set by enter_FullScreen.
			InitializeComponent();

			load_registry();

			init_all();

            this.Closing += new CancelEventHandler(Form1_Closing);
            this.Resize += new EventHandler(Form1_WindowStateTrigger);

			trackBar1.ValueChanged += new EventHandler(trackBar1_Scroll);

			// The track bar sets the font size between 2 and 30, and it stays hidden until the
			// zoom button shows it.
			trackBar1.Minimum = 2;
			trackBar1.Maximum = 30;
			trackBar1.TickFrequency = 2;
			trackBar1.SmallChange = 1;
			trackBar1.Value = param_fontsize;
			trackBar1.Visible = false;

            if (param_start_page != null && param_start_page.Length > 0)
            {
                textBoxURL.Text = param_start_page;
            }

            enter_FullScreen();
			
			load_knapper();
			update_knap_colors();
			update_knap_states();

			inputPanel1.EnabledChanged += new EventHandler(inputPanel1_EnabledChanged);
			inputPanel1.Enabled = false;

			Start_symbol_api();
		
			check_license();

			// Auto connect goes through goknap_Click, so it still needs network and a URL of at
			// least 2 characters.
			if (param_auto_connect == true && textBoxURL.Text != null && textBoxURL.Text.Length > 0)
			{
				goknap_Click(null, null);
			}
			else
			{
				// With no URL, build_tree(null) makes an initial htmllist; Paint draws it because
				// it also paints when the URL box is empty, even though the page slot is NOTUSED.
				if (textBoxURL.Text == null || textBoxURL.Text.Length == 0)
				{
                    htmlparser hm = new htmlparser(this);
                    if (hm != null)
                    {
                        string nexturl = "";
                        htmllist = hm.build_tree(null, out nexturl);
                    }
                }
            }
		}

		private void Start_symbol_api()
		{
			// If InitBarcode succeeds, myBarcode2_ScanNotify is attached and a read is started
			// with StartScan(false); otherwise scanning stays off and Close_symbol_api does
			// nothing.
			this.myScanSampleAPI = new API();
			isBarcodeInitiated = myScanSampleAPI.InitBarcode();

			if (isBarcodeInitiated)
			{
				this.myScanNotifyHandler = new Barcode2.OnScanHandler(this.myBarcode2_ScanNotify);
				myScanSampleAPI.AttachScanNotify(this.myScanNotifyHandler);
				myScanSampleAPI.StartScan(false);
			}
		}

		public void Close_symbol_api()
		{
			if (isBarcodeInitiated)
			{
				myScanSampleAPI.TermBarcode();
			}
		}

		private void myBarcode2_ScanNotify(ScanDataCollection scanDataCollection)
		{
			// Only the first ScanData of the collection is handled.
			ScanData scanData = scanDataCollection.GetFirst;
			Results result = scanData.Result;

			switch (result)
			{
				case Results.SUCCESS:
					{
						int jj;
						// Each scanned character goes through do_a_char_input, so a scan fills the
						// selected text field, or toggles the selected checkbox, exactly as typed
						// keys do.
						for (jj = 0; jj < scanData.Text.Length; jj++)
						{
							do_a_char_input(scanData.Text[jj]);
						}
						// Characters fed by the loop arrive within milliseconds and build up the
						// burst counters; clearing them stops OnTimer from treating the same scan
						// as a burst and repeating auto tab or enter.
						this.barcode_time = 0;
						this.barcode_antal_bytes_received = 0;
                        if (param_auto_tab == true)
                        {
                            nextHyperlink();
                        }
                        if (param_auto_enter == true && input_item != null)
						{
							do_enter(input_item);
						}
						myScanSampleAPI.StartScan(false);
						break;
					}
				// After a device failure the scanner is stopped and started again; after a read
				// timeout it is just started again.
				case Results.E_SCN_DEVICEFAILURE:
					{
						myScanSampleAPI.StopScan();
						myScanSampleAPI.StartScan(false);
						break;
					}
				case Results.E_SCN_READTIMEOUT:
					{
						myScanSampleAPI.StartScan(false);
						break;
					}
				case Results.E_SCN_READINCOMPATIBLE:
					{
						MessageBox.Show("Unknown barcode type");
						break;
					}
				default:
					{
						break;
					}
			}
		}

		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Close_symbol_api();
			exit_FullScreen();
			inputPanel1.Enabled = false;
		}

		private void enter_FullScreen()
		{
 			// The window spans from the working area's top to the screen's bottom edge; with a
 			// 320-pixel screen and a working area starting at 26, Height becomes 294 at y = 26.
 			this.SuspendLayout();
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.WindowState = System.Windows.Forms.FormWindowState.Normal;
			this.TopMost = true;

			this.Height = Screen.PrimaryScreen.Bounds.Height - Screen.PrimaryScreen.WorkingArea.Top;
			this.Width = Screen.PrimaryScreen.WorkingArea.Size.Width;
			this.StartPosition = FormStartPosition.Manual;
			this.Location = new Point(0, Screen.PrimaryScreen.WorkingArea.Top);

			this.ResumeLayout();

			this.CreateGraphics().Dispose();

			this.screen_height = this.ClientRectangle.Height;
			this.screen_width = this.ClientRectangle.Width;

            // clientDC is recreated after the resize because Form1_Paint draws through it rather
            // than through the paint event's Graphics.
            if (clientDC != null)
                clientDC.Dispose();
            clientDC = this.CreateGraphics();
        }

		private void exit_FullScreen()
		{
		}

		private void textBoxURL_GotFocus(object sender, System.EventArgs e)
		{
			textBoxURL.Focus();
		}

		public string get_currect_url()
		{
			return textBoxURL.Text;
		}

		public byte[] StrToByteArray(string str)
		{
			try
			{
				// Code page 0 gives the system default ANSI encoding; if encoding fails, the
				// method returns the single byte '?'.
				System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(0);
				return encoding.GetBytes(str);
			}
			catch (Exception e2)
			{
				byte[] aa = new byte[1];
				aa[0] = (byte)'?';
				return aa;
			}
		}

		public bool check_license()
		{
			// The company must have at least 2 characters and the key at least 6, otherwise the
			// result is false and license_ok stays false.
			license_ok = false;
			if (param_company == null || param_company.Length < 2)
				return false;

			byte[] comp = StrToByteArray(param_company);
			if (param_lickey == null || param_lickey.Length < 6)
				return false;

			int jj = 0;
			// ASCII A-Z are lowercased by adding 32, so the company check ignores case.
			for (jj = 0; jj < comp.Length; jj++)
			{
				if (comp[jj] >= 'A' && comp[jj] <= 'Z')
					comp[jj] += 32;
			}
			uint value = (uint)0;
			jj = 0;
			// Adds up every byte >= 'A', each plus 48; digits, spaces and most punctuation are
			// skipped. For "ab" the sum is (97+48)+(98+48) = 291.
			for (jj = 0; jj < comp.Length; jj++)
			{
				if (comp[jj] >= 'A')
					value += (uint)comp[jj] + 48;
			}
			// The sum is multiplied by the character code of the key's first character;
			// value*(value&255) wraps in unchecked uint arithmetic, and & 65535 keeps the low 16
			// bits, so the result is 0..65535.
			value *= param_lickey[0];
			value = value * (value & 255) & 65535;

			// Results below 100 are replaced by a fixed constant.
			if (value < 100)
				value = 2728;

			// The expected prefix is the key's first character followed by the decimal value;
			// characters after that prefix are not compared, and the first character is kept as
			// lictype.
			string sari = (System.Convert.ToString(param_lickey[0]));
			string scomplete = sari + System.Convert.ToString(value);

			if (param_lickey.StartsWith(scomplete) == true)
			{
				this.lictype = param_lickey.Substring(0, 1);
				license_ok = true;
				return true;
			}
			this.lictype = "";
			return false;
		}

		private void init_all()
		{
			// Every slot starts as STATE_NOTUSED, the state that add_job and the timer loop treat
			// as free.
			int jj = 0;
			// Init job queue
			while (jj < REAL_MAX_JOBS)
			{
				todolist[jj].state = STATE_NOTUSED;
				jj++;
			}

			mytimer = new System.Windows.Forms.Timer();
			mytimer.Tick += new EventHandler(OnTimer);
			mytimer.Interval = 100;
			mytimer.Enabled = true;

			mytimer_network = new System.Windows.Forms.Timer();
			mytimer_network.Tick += new EventHandler(OnTimer_network);
			mytimer_network.Interval = 2000;
			mytimer_network.Enabled = true;

			// Both cache folders sit under the application data folder; every cached image is
			// deleted at startup, so the image cache starts empty on each run.
			this.cache_dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\mbrowser";
			System.IO.Directory.CreateDirectory(this.cache_dir);
			this.cache_dir_images = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "mbrowser", "images");
			System.IO.Directory.CreateDirectory(this.cache_dir_images);

			string[] files = System.IO.Directory.GetFiles(this.cache_dir_images);
            foreach (string fullfilename in files)
            {
                File.Delete(fullfilename);
            }
			// These sizes come from the client area before full screen; enter_FullScreen replaces
			// them later in the constructor.
			this.screen_height = this.ClientRectangle.Height;
			this.screen_width = this.ClientRectangle.Width;
		}

		private void check_if_cache_is_full(bool force_clean)
		{
			long total = 0;
			// With force_clean true the size is not measured and the folder is cleared at once.
			if (force_clean == false)
			{
				string[] files = System.IO.Directory.GetFiles(this.cache_dir_images);
				foreach (string fullfilename in files)
				{
					total += new System.IO.FileInfo(fullfilename).Length;
				}
			}


			// For example, with param_cache_size 2 the limit is 2,097,152 bytes; over that, all
			// images are deleted, not only the oldest ones.
			if (total > (this.param_cache_size * 1024 * 1024)) // bigger than max size wanted
				force_clean = true;

			if (force_clean == true)
			{
				try
				{
					string[] files = System.IO.Directory.GetFiles(this.cache_dir_images);
                    foreach (string fullfilename in files)
                    {
                        File.Delete(fullfilename);
                    }
				}
				catch (Exception e2)
				{
				}
			}
		}

		private void load_knapper()
		{
			// A client area wider than 400 pixels selects the 66-pixel icon set, otherwise the
			// 33-pixel one.
			bool is_large_screen = false;
			if (this.ClientRectangle.Width > 400)
				is_large_screen = true;

			this.moreKnap = new ImageButton();
			if (is_large_screen == true)
				this.moreKnap.Image = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("mbrowser.images.eject66.gif"));
			else
				this.moreKnap.Image = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("mbrowser.images.eject33.gif"));

			// These positions only hold until update_knap_states, which the constructor calls next
			// and which places every button again.
			this.moreKnap.Location = new System.Drawing.Point(this.screen_width - this.SCROLL_SIZE, this.screen_height - 50);
			this.moreKnap.Size = new System.Drawing.Size(this.moreKnap.Image.Width, this.moreKnap.Image.Height);
			this.moreKnap.Click += new System.EventHandler(this.moreknap_click);
			this.Controls.Add(moreKnap);

			this.menuKnap = new ImageButton();
			if (is_large_screen == true)
				this.menuKnap.Image = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("mbrowser.images.menu66.gif"));
			else
				this.menuKnap.Image = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("mbrowser.images.menu33.gif"));

			this.menuKnap.Location = new System.Drawing.Point(this.screen_width - this.SCROLL_SIZE, this.screen_height - 50);
			this.menuKnap.Size = new System.Drawing.Size(this.menuKnap.Image.Width, this.menuKnap.Image.Height);
			this.menuKnap.Click += new System.EventHandler(this.menuknap_click);
			this.Controls.Add(this.menuKnap);

			this.zoomKnap = new ImageButton();
			if (is_large_screen == true)
				this.zoomKnap.Image = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("mbrowser.images.zoom66.gif"));
			else
				this.zoomKnap.Image = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("mbrowser.images.zoom33.gif"));

			this.zoomKnap.Location = new System.Drawing.Point(this.screen_width - this.SCROLL_SIZE, this.screen_height - 50);
			this.zoomKnap.Size = new System.Drawing.Size(this.zoomKnap.Image.Width, this.zoomKnap.Image.Height);
			this.zoomKnap.Click += new System.EventHandler(this.zoomknap_click);
			this.Controls.Add(this.zoomKnap);

			this.keyboardKnap = new ImageButton();
			if (is_large_screen == true)
				this.keyboardKnap.Image = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("mbrowser.images.keyboard66.gif"));
			else
				this.keyboardKnap.Image = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("mbrowser.images.keyboard33.gif"));

			this.keyboardKnap.Location = new System.Drawing.Point(160, this.screen_height - 50);
			this.keyboardKnap.Size = new System.Drawing.Size(this.keyboardKnap.Image.Width, this.keyboardKnap.Image.Height);
			this.keyboardKnap.Click += new System.EventHandler(this.keyboardknap_click);
			this.Controls.Add(this.keyboardKnap);

			this.backKnap = new ImageButton();
			if (is_large_screen == true)
				this.backKnap.Image = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("mbrowser.images.back66.gif"));
			else
				this.backKnap.Image = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("mbrowser.images.back33.gif"));

			this.backKnap.Location = new System.Drawing.Point(SCROLL_SIZE, this.screen_height - 50);
			this.backKnap.Size = new System.Drawing.Size(this.backKnap.Image.Width, this.backKnap.Image.Height);
			this.backKnap.Click += new System.EventHandler(this.backknap_click);
			this.Controls.Add(this.backKnap);
		}

		/// <summary>
		/// Loads an embedded resource by its full manifest name, for example
		/// mbrowser.images.zoom33.gif.
		/// </summary>
		public System.Drawing.Image get_image_from_asm(string namer)
		{
			return new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(namer));
		}

		public void update_knap_colors()
		{
			// The null check covers calls made before load_knapper has created the buttons.
			if (this.moreKnap == null)
				return;

			this.moreKnap.set_bg(this.color_bg);

			this.keyboardKnap.set_bg(this.color_bg);
			this.backKnap.set_bg(this.color_bg);
			this.menuKnap.set_bg(this.color_bg);
			this.zoomKnap.set_bg(this.color_bg);
		}

		public void update_knap_states()
		{
			// All buttons sit 10 pixels above the bottom: back at the left, keyboard centered,
			// zoom at 3/4 of the free width, and more and menu at the same right-hand spot, with
			// only one of those two visible. On a 240-wide screen with 33-pixel icons: keyboard
			// x=103, zoom x=155, menu x=195.
			int y_scr = this.screen_height;
			backKnap.Location = new System.Drawing.Point(10, y_scr - (this.backKnap.Image.Height + 10));
			keyboardKnap.Location = new System.Drawing.Point((this.screen_width - this.keyboardKnap.Image.Width) / 2,
				y_scr - (this.keyboardKnap.Image.Height + 10));
			zoomKnap.Location = new System.Drawing.Point(((this.screen_width - this.zoomKnap.Image.Width) * 3) / 4, y_scr - (this.zoomKnap.Image.Height + 10));
			moreKnap.Location = new System.Drawing.Point(this.screen_width - (this.moreKnap.Image.Width + 12), y_scr - (this.moreKnap.Image.Height + 10));
			menuKnap.Location = new System.Drawing.Point(this.screen_width - (this.menuKnap.Image.Width + 12), y_scr - (this.menuKnap.Image.Height + 10));

			// Collapsed mode keeps only the "more" button, plus the keyboard button when the input
			// panel is open or always-keyboard is set.
			if (this.knap_all_flag_countdown == 0)
			{
				this.trackBar1.Visible = false;
				this.moreKnap.Visible = true;
				this.backKnap.Visible = false;
				this.zoomKnap.Visible = false;
				this.menuKnap.Visible = false;
				if (inputPanel1.Enabled == true || this.param_always_keyboard_icon == true)
					this.keyboardKnap.Visible = true;
				else
					this.keyboardKnap.Visible = false;
				this.goknap.Visible = false;
				this.textBoxURL.Visible = false;
				this.buttonexit.Visible = false;
				return;
			}
			this.backKnap.Visible = true;
			// Zoom is offered only while a page is shown, since trackBar1_Scroll acts only in
			// STATE_DISPLAY_IT.
			if (this.todolist[HTML_JOB].state == STATE_DISPLAY_IT)
				this.zoomKnap.Visible = true;
			else
				this.zoomKnap.Visible = false;
			this.menuKnap.Visible = true;
			this.keyboardKnap.Visible = true;
			this.buttonexit.Visible = true;
			this.moreKnap.Visible = false;
			this.textBoxURL.Visible = true;
			this.goknap.Visible = true;
			// Moving focus to the Go button leaves the URL box unfocused, which lets OnTimer count
			// the toolbar down again.
			goknap.Focus();
		}

		private void buttonexit_Click(object sender, System.EventArgs e)
		{
			exit_FullScreen();
			inputPanel1.Enabled = false;
			// Either the form closes, or, with the background option set, it is minimized and
			// flagged so OnGotFocus restores it later.
			if (this.param_x_background == false)
			{
				Close();
			}
			else
			{
				Kiosk.Minimize(this);
				has_been_minimized = true;
			}
		}

		public void close_from_menu()
		{
			this.my_close_flag = true;
		}

		public void load_start_page()
		{
			// This stops only when a network check has failed; before the first check,
			// is_connected_maybe answers true.
			if (is_connected_maybe() == false)
			{
				MessageBox.Show("No active network");
				return;
			}
			if (this.param_start_page == null || this.param_start_page.Length < 1)
			{
				MessageBox.Show("No URL has been defined");
				return;
			}
			this.link_was_clicked(this.param_start_page);
		}

		public void refresh_page()
		{
			// A refresh needs more than 2 characters in the URL box and goes through
			// link_was_clicked, which first stops all jobs.
			if (this.textBoxURL.Text != null && this.textBoxURL.Text.Length > 2)
			{
				this.link_was_clicked(this.textBoxURL.Text);
			}
		}

		private void moreknap_click(Object sender, System.EventArgs e)
		{
			this.knap_all_flag_countdown = 30;
			update_knap_states();
		}
		
		private void run_cab_file(String cabfilename)
		{
			Kiosk.Minimize(this);
			has_been_minimized = true;

			// WaitForExit blocks the UI thread, so no timer ticks or repaints happen until the
			// installer exits; full screen and the toolbar are then restored.
			Process p = Process.Start("wceload.exe", cabfilename);
			p.WaitForExit();
			has_been_minimized = false;
			enter_FullScreen();
			knap_all_flag_countdown = 30;
			update_knap_states();
		}

		private void keyboardknap_click(Object sender, System.EventArgs e)
		{
			// Toggles the soft input panel; inputPanel1_EnabledChanged also calls
			// update_knap_states when the panel changes by other means.
			if (inputPanel1.Enabled == false)
				inputPanel1.Enabled = true;
			else
				inputPanel1.Enabled = false;
			update_knap_states();
		}

		private void inputPanel1_EnabledChanged(Object sender, System.EventArgs e)
		{
			update_knap_states();
		}

		private void backknap_click(Object sender, System.EventArgs e)
		{
			// With history [A, B, C], this loads B and removes C; when B's parse finishes, OnTimer
			// sees B already last and does not add it again. With a single entry, that page is
			// simply reloaded.
			if (url_history.Count >= 2)
			{
				String url = (String)url_history[url_history.Count - 2];
				url_history.RemoveAt(url_history.Count - 1);
				this.link_was_clicked(url);
			}
			else
			{
				if (url_history.Count == 1)
				{
					String url2 = (String)url_history[0];
					this.link_was_clicked(url2);
				}
			}
		}

		private void zoomknap_click(Object sender, System.EventArgs e)
		{
			// A second press hides the track bar; the first shows it at the current font size and
			// keeps the toolbar open for 3 s.
			if (this.trackBar1.Visible == true)
			{
				this.trackBar1.Visible = false;
				return;
			}
			this.knap_all_flag_countdown = 30;
			trackBar1.Value = this.param_fontsize;
			this.trackBar1.Visible = true;
		}

		private void trackBar1_Scroll(Object sender, System.EventArgs e)
		{
			// A new font size sets the page slot back to DONE, so the next timer tick parses the
			// saved page file again with that size; changes are ignored unless a page is shown.
			if (this.todolist[HTML_JOB].state == STATE_DISPLAY_IT)
			{
				this.knap_all_flag_countdown = 30;
				this.param_fontsize = this.trackBar1.Value;
				this.todolist[HTML_JOB].state = STATE_DONE;
			}
		}

		private void menuknap_click(Object sender, System.EventArgs e)
		{
			// The input panel is closed before the modal options dialog opens.
			this.inputPanel1.Enabled = false;
			optionForm p = new optionForm(this);
			p.ShowDialog();
		}

		private void kill_all_jobs()
		{
			int ll = 0;
			// For each slot up to max_jobs_in_array, a running request is aborted and the slot is
			// cleared under the lock; end_job then sees a different webRequest and drops any late
			// result.
			while (ll <= max_jobs_in_array)
			{
				if (this.todolist[ll].state == STATE_LOADING)
				{
					if (this.todolist[ll].webRequest != null)
						this.todolist[ll].webRequest.Abort();
				}
				lock (this.todolist)
				{
					this.todolist[ll].state = STATE_NOTUSED;
					this.todolist[ll].webRequest = null;
				}
				ll++;
			}
		}

		private void textBoxURL_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter in the URL box works like the Go button.
			if (e.KeyChar == (char)13)
			{
				e.Handled = true;
				goknap_Click(null, null);
			}
		}

		private void goknap_Click(System.Object sender, System.EventArgs e)
		{
			if (is_connected_maybe() == false)
			{
				MessageBox.Show("No active network");
				return;
			}
			if (this.textBoxURL.Text.Length < 2)
			{
				MessageBox.Show("First type an URL at the top field");
				return;
			}

			this.inputPanel1.Enabled = false;

			this.show_demo_dialog();

			// Go is ignored while the page slot is loading or parsing; it only starts when a page
			// is shown or the slot is unused.
			if (this.todolist[HTML_JOB].state == STATE_DISPLAY_IT || this.todolist[HTML_JOB].state == STATE_NOTUSED)
			{
				this.kill_all_jobs();
				this.abort_flag = false;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				if (this.textBoxURL.Text.StartsWith("http", System.StringComparison.CurrentCultureIgnoreCase) == false)
					this.textBoxURL.Text = "http://" + this.textBoxURL.Text;

				this.max_jobs_in_array = 1;

				this.todolist[HTML_JOB].url = this.textBoxURL.Text;
				this.todolist[HTML_JOB].post_data = null;
				this.todolist[HTML_JOB].typer = TYPE_HTML;
				this.todolist[HTML_JOB].state = STATE_LOAD;
			}
		}

		private void abort_connection()
		{
			this.abort_flag = true;
			this.kill_all_jobs();
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			// If the last parse left more than one item, the page slot goes back to DISPLAY_IT so
			// that list is painted again.
			if (this.htmllist != null && this.htmllist.Count > 1)
				this.todolist[HTML_JOB].state = STATE_DISPLAY_IT; // whatever is in htmllist is shown
			this.rewrite();
			MessageBox.Show("Download has been aborted");
		}

		public bool is_job_active()
		{
			// Any state other than NOTUSED counts as active, including a page that is only being
			// displayed.
			if (this.todolist[HTML_JOB].state == STATE_NOTUSED)
				return false;
			return true;
		}

		private void link_was_clicked(String t)
		{
			if (t == null)
				return;

			kill_all_jobs();
			show_demo_dialog();

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			if (t.StartsWith("//"))
				t = "http:" + t;
			else
			{
				if (t.StartsWith("/"))
					t = this.serverurl + t;
				else
				{
					if (t.StartsWith("http", System.StringComparison.CurrentCultureIgnoreCase) == false)
						t = this.baseurl + "/" + t;
				}
			}
			this.max_jobs_in_array = 1;
			textBoxURL.Text = t;
			this.abort_flag = false;
			this.todolist[HTML_JOB].post_data = null;
			this.todolist[HTML_JOB].url = textBoxURL.Text;
			this.todolist[HTML_JOB].typer = TYPE_HTML;
			this.todolist[HTML_JOB].state = STATE_LOAD;
		}

		private void form_get_was_clicked(String t, string dat)
		{
			if (t == null)
				return;

			show_demo_dialog();
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			if (t.StartsWith("/"))
				t = this.serverurl + t;
			else
			{
				if (t.StartsWith("http", System.StringComparison.CurrentCultureIgnoreCase) == false)
					t = this.baseurl + "/" + t;
			}
			this.max_jobs_in_array = 1;
			this.abort_flag = false;
			textBoxURL.Text = t + "?" + dat;
			this.todolist[HTML_JOB].url = textBoxURL.Text;
			this.todolist[HTML_JOB].post_data = null;
			this.todolist[HTML_JOB].typer = TYPE_HTML;
			this.todolist[HTML_JOB].state = STATE_LOAD;
		}

		private void form_post_was_clicked(String t, string dat)
		{
			if (t == null)
				return;
			show_demo_dialog();

			if (t.StartsWith("/"))
				t = this.serverurl + t;
			else
			{
				if (t.StartsWith("http", System.StringComparison.CurrentCultureIgnoreCase) == false)
					t = this.baseurl + "/" + t;
			}
			this.max_jobs_in_array = 1;
			this.abort_flag = false;
			// The job URL is the resolved action alone; the form data goes into the request body
			// as a POST, and the URL box is not changed.
			this.todolist[HTML_JOB].url = t;
			this.todolist[HTML_JOB].post_data = dat;
			this.todolist[HTML_JOB].typer = TYPE_HTML;
			this.todolist[HTML_JOB].state = STATE_LOAD;
		}

		private void add_job(String u, int jobtype)
		{
			// Image jobs never use slot 0; the first free slot from 1 upward is taken. When all
			// 499 are busy, the job is dropped.
			int hhh = 1;
			while (hhh < REAL_MAX_JOBS)
			{
				if (this.todolist[hhh].state == STATE_NOTUSED)
					break;
				hhh++;
			}
			if (hhh >= REAL_MAX_JOBS)
				return;
			// max_jobs_in_array is raised so the timer loops reach the new slot.
			if (hhh > this.max_jobs_in_array)
				this.max_jobs_in_array = hhh;
			this.todolist[hhh].url = u;
			this.todolist[hhh].typer = jobtype;
			this.todolist[hhh].post_data = null;
			this.todolist[hhh].state = STATE_LOAD;
		}

		public System.Drawing.Image Base64ToImage(string base64String)
		{
			// Returns null on any decoding or image failure, and the caller then substitutes the
			// placeholder image.
			try
			{
				byte[] imageBytes = Convert.FromBase64String(base64String);
				// MemoryStream recieves image bytes
				MemoryStream stream = new MemoryStream(imageBytes, 0, imageBytes.Length);
				// Write bytes to memory stream
				stream.Write(imageBytes, 0, imageBytes.Length);
				// read memory stream to System.Drawing.image
				return new System.Drawing.Bitmap(stream);
			}
			catch (Exception e1)
			{
				return null;
			}
		}

		public System.Drawing.Image get_image_file_from_web(String nam)
		{
			if (nam == null)
				return null;


			// Inline data: URIs are decoded at once and never cached or queued.
			if (nam.StartsWith("data:", System.StringComparison.CurrentCultureIgnoreCase) == true)
			{
				// data:image/png;base64,iVBORw0KGgoAAAAN
			    int base64_start = nam.IndexOf("base64,", System.StringComparison.CurrentCultureIgnoreCase);
				// Without a "base64," marker the placeholder is returned; the payload starts 7
				// characters after the marker.
				if (base64_start == -1)
					return this.get_nofile_picture_image();

                System.Drawing.Image data_image = Base64ToImage(nam.Substring(base64_start + 7));
				if (data_image == null)
					return this.get_nofile_picture_image();
				return data_image;
			}


			// Relative image URLs are resolved with the same rules as links.
			if (nam.StartsWith("//"))
				nam = "http:" + nam;
			else
			{
				if (nam.StartsWith("/"))
					nam = this.serverurl + nam;
				else
				{
					if (nam.StartsWith("http", System.StringComparison.CurrentCultureIgnoreCase) == false)
						nam = this.baseurl + "/" + nam;
				}
			}

			// The cache name is the 32-hex-character MD5 of the resolved URL; FinishWebRequest
			// saves the image under the same name, because add_job stored this resolved URL in the
			// job.
			string cache_file = Path.Combine(this.cache_dir_images, GetHashString(nam));

			if (System.IO.File.Exists(cache_file) == true)
			{
				try
				{	// Have it in cache	
					System.Drawing.Bitmap bbb = new System.Drawing.Bitmap(cache_file);
					System.Drawing.Image img = bbb;
					// Cached images are scaled to fit the screen when limiting is on, and the
					// original bitmap is disposed when a new one was made.
					if (img != null && this.param_limit_images == true)
					{
						img = this.ResizeImage(img, this.screen_width, this.screen_height);
						if (img != bbb)
							bbb.Dispose();
					}
					return img;
				}
				catch (Exception e3)
				{
					// An unreadable cache file is overwritten with the placeholder and then
					// loaded, so later calls for this URL do not fail again.
					copy_nofile_picture_file(cache_file);
					try
					{
						System.Drawing.Bitmap bbb = new System.Drawing.Bitmap(cache_file);
						System.Drawing.Image img = bbb;
						return img;
					}
					catch (Exception e2)
					{
						return null;
					}
				}
			}
			else
			{ // Not already in cache. Put it in todo list
				// Uncached images return null for now; once all image jobs are finished, the page
				// is parsed again and this cache lookup then succeeds.
				add_job(nam, TYPE_IMG);
			}
			return null;
		}

		public System.Drawing.Image ResizeImage(System.Drawing.Image image, int maxWidth, int maxHeight)
		{
			double originalHeight = image.Height;
			double originalWidth = image.Width;

			// if image is smaller than desired size then simply keep it
			if (image.Width < maxWidth && image.Height < maxHeight)
				return image;

			// Aspect-preserving fit: 640x480 into 320x320 becomes 320x240; 200x800 skips the width
			// step, then the height step gives 320 high and 80 wide.
			double ratio = originalWidth / originalHeight;

			// Images smaller than both limits were returned unchanged above; otherwise a new
			// bitmap of the fitted size is drawn.
			if (originalWidth > maxWidth)
			{
				originalWidth = maxWidth;
				originalHeight = originalWidth / ratio;
			}

			if (originalHeight > maxHeight)
			{
				ratio = originalWidth / originalHeight;
				originalHeight = maxHeight;
				originalWidth = originalHeight * ratio;
			}
			Rectangle destRect = new Rectangle(0, 0, (int)originalWidth, (int)originalHeight);
			Bitmap destImage = new Bitmap((int)originalWidth, (int)originalHeight);

			using (Graphics graphics = Graphics.FromImage(destImage))
			{
				ImageAttributes wrapMode = new ImageAttributes();
				graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
			}

			return destImage;
		}

		private int waiting_jobs()
		{
			int hhh = 0;
			int ll = 0;
			// DONE slots count too, because their results have not yet been taken up by the timer
			// loop.
			while (ll <= this.max_jobs_in_array)
			{
				if (this.todolist[ll].state == STATE_LOADING || this.todolist[ll].state == STATE_DONE)
					hhh++;
				ll++;
			}
			return hhh;
		}

		public bool is_connected_maybe()
		{
			if (this.network_online == true)
				return true;

			if (this.network_online_failed == true)
				return false;

			return true;
		}

		private void OnTimer_network(Object sender, EventArgs args)
		{
			if (this.my_close_flag == true)
			{
				this.my_close_flag = false;
				this.Close_symbol_api();
				Close();
			}

			try
			{
				// The network counts as online when the device's own host name resolves to a first
				// address that is not loopback; that address is kept in network_online_ip, and a
				// second address, if any, in network_online_ip2.
				string hoster_string = System.Net.Dns.GetHostName();
				System.Net.IPHostEntry ipHostEntry = Dns.GetHostByName(hoster_string);
				if (ipHostEntry != null && ipHostEntry.AddressList != null)
				{
					if (ipHostEntry.AddressList.Length > 0 && ipHostEntry.AddressList[0].ToString() != System.Net.IPAddress.Loopback.ToString())
					{
						this.network_online_ip = ipHostEntry.AddressList[0].ToString();
						network_online = true;
						network_online_failed = false;
					}
					else
					{
						this.network_online_failed = true;
						this.network_online = false;
						this.network_online_ip = null;
					}

					if (ipHostEntry.AddressList.Length > 1 && ipHostEntry.AddressList[1].ToString() != System.Net.IPAddress.Loopback.ToString())
						this.network_online_ip2 = ipHostEntry.AddressList[1].ToString();
					else
						this.network_online_ip2 = null;
				}
					
			}
			catch
			{
				// Any exception during the lookup marks the network as failed.
				this.network_online_failed = true;
				this.network_online = false;
			}
		}

		private void OnTimer(Object sender, EventArgs args)
		{
			int ticks;

			// A burst of more than 5 counted characters (at least seven keystrokes, each under 100
			// ms after the previous one) followed by 300 ms of quiet is handled like a completed
			// scan.
			if (this.barcode_antal_bytes_received > 5 && this.barcode_time != 0)
			{
				ticks = Environment.TickCount;
				if ((ticks - this.barcode_time) > 300)
				{
					this.barcode_time = 0;
					this.barcode_antal_bytes_received = 0;
                    if (param_auto_tab == true)
                    {
                        nextHyperlink();
                    }
                    if (param_auto_enter == true && this.input_item != null && input_item.is_input == true)
					{
						this.do_enter(input_item);
					}
					this.rewrite();
				}
			}


			// The toolbar countdown runs only while the URL box is unfocused and holds text;
			// reaching 0 collapses the toolbar once.
			if (this.knap_all_flag_countdown > 0)
			{
				if (this.textBoxURL.Focused == false && this.textBoxURL.Text != null && this.textBoxURL.Text.Length > 0)
					this.knap_all_flag_countdown--;
				if (this.knap_all_flag_countdown <= 0)
				{
					update_knap_states();
					this.knap_all_flag_countdown = 0;
				}
			}

			int hhh = 0;
			while (hhh <= this.max_jobs_in_array)
			{
				if (this.todolist[hhh].state == STATE_LOAD)
				{
					// New requests start only while fewer than MAX_JOBS_ACTIVE slots are loading
					// or waiting to be handled.
					if (waiting_jobs() < MAX_JOBS_ACTIVE)
					{
						// Image slots wait until the page slot reaches DISPLAY_IT, so image
						// downloads begin only after the page has been parsed.
						if (hhh == HTML_JOB || this.todolist[HTML_JOB].state == STATE_DISPLAY_IT)
						{ // Only load one html file at a time - but many images
							if (todolist[hhh].typer == TYPE_HTML)
								try
								{
									// Before a page download, every file directly in cache_dir is
									// deleted; the images subfolder is not touched by this step,
									// but check_if_cache_is_full may then empty it.
									string[] files = System.IO.Directory.GetFiles(this.cache_dir);
									foreach (string fullfilename in files)
									{
										File.Delete(fullfilename);
									}
									check_if_cache_is_full(false);
								}
								catch (Exception ssss)
								{
								}

							todolist[hhh].state = STATE_LOADING;
							start_job(hhh);
						}
					}
				}

				// A failed page shows a message; a failed image gets the placeholder saved under
				// its cache name, so the next parse draws it.
				if (todolist[hhh].state == STATE_FAILED)
				{
					todolist[hhh].state = STATE_NOTUSED;
					if (todolist[hhh].typer == TYPE_HTML)
					{
						System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
						MessageBox.Show("Cannot load the Web page.");
					}
					else
					{
						if (todolist[hhh].typer == TYPE_IMG)
						{
							string cache_file = Path.Combine(this.cache_dir_images, GetHashString(todolist[hhh].url));
							this.copy_nofile_picture_file(cache_file);

							todolist[hhh].state = STATE_NOTUSED;
							int nn = 0;
							int lmlm = 0;
							while (lmlm <= this.max_jobs_in_array)
							{
								if (todolist[lmlm].state == STATE_LOAD || todolist[lmlm].state == STATE_LOADING)
									nn++;
								lmlm++;
							}
							// When nothing is queued or loading any more, the page slot goes back
							// to DONE so the page is parsed again with the cached images.
							if (nn == 0)
								this.todolist[HTML_JOB].state = STATE_DONE;
						}
					}
				}

				// A downloaded cabinet file is installed, and then the back action loads the
				// previous history entry.
				if (todolist[hhh].state == STATE_CAB_READY)
				{
					this.run_cab_file(
						todolist[hhh].filename);

					todolist[hhh].state = STATE_NOTUSED;
					this.backknap_click(null, null);
				}

				if (todolist[hhh].state == STATE_DONE)
				{
					if (todolist[hhh].typer == TYPE_HTML)
					{
						// PARSING marks the slot as busy while build_tree runs; selection and
						// scroll position are reset for the new list.
						todolist[hhh].state = STATE_PARSING;
						htmlparser hm = new htmlparser(this);
						if (hm != null)
						{
							this.selectedHyperlink = -1;
							this.hyperlinkId = -1;
							this.nPosY = 0;
							this.nPosX = 0;
							string nexturl = "";
							this.saveconfig_flag = false;
							this.htmllist = hm.build_tree(todolist[hhh].filename, out nexturl);
							if (this.saveconfig_flag == true)
								this.save_registry();

							// Starting from -1, nextHyperlink selects id 0 and scrolls to it if
							// needed.
							this.nextHyperlink();

							todolist[hhh].state = STATE_DISPLAY_IT;
							System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
							// When the parser returns a follow-up URL, the browser goes there at
							// once and the current URL is not recorded in the history.
							if (nexturl != null)
							{
								todolist[hhh].state = STATE_NOTUSED;
								this.link_was_clicked(nexturl);
							}
							else
							{
								// The URL is appended only if it differs from the last entry, so
								// reloads and back steps do not create duplicates.
								if (this.url_history.Count > 0)
								{
									String oldurl = (String)this.url_history[this.url_history.Count - 1];
									if (oldurl != null && oldurl.Equals(this.textBoxURL.Text) == false)
										this.url_history.Add(this.textBoxURL.Text);
								}
								else
									this.url_history.Add(this.textBoxURL.Text);

								// The oldest entry is removed, so the history never holds more
								// than 8 URLs.
								if (this.url_history.Count > 8)
									this.url_history.RemoveAt(0);
							}
							this.rewrite();
						}
						else
						{
							todolist[hhh].state = STATE_NOTUSED;
							MessageBox.Show("Failed to parse HTML page");
						}
					}


					// A finished image frees its slot; when the last queued or loading job is
					// done, the page slot is set back to DONE to trigger a parse that uses the new
					// images.
					if (todolist[hhh].typer == TYPE_IMG)
					{
						todolist[hhh].state = STATE_NOTUSED;
						int nn = 0;
						int lmlm = 0;
						while (lmlm <= this.max_jobs_in_array)
						{
							if (todolist[lmlm].state == STATE_LOAD || todolist[lmlm].state == STATE_LOADING)
								nn++;
							lmlm++;
						}
						if (nn == 0)
						{
							this.todolist[HTML_JOB].state = STATE_DONE;
						}
					}
				}
				hhh++;
			}
		}

		private void copy_nofile_picture_file(string fullfilename)
		{
			try
			{
				// The placeholder is scaled to 2 x fontheight and saved as PNG under the given
				// name; all errors are ignored.
				System.Drawing.Image img1 = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("mbrowser.images.unknown.gif"));
				if (img1 != null)
					img1 = this.ResizeImage(img1, this.fontheight * 2, this.fontheight * 2);
				img1.Save(fullfilename, System.Drawing.Imaging.ImageFormat.Png);
			}
			catch (Exception e3)
			{
			}
		}

		private System.Drawing.Image get_nofile_picture_image()
		{
			System.Drawing.Image img1 = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("mbrowser.images.unknown.gif"));
			if (img1 != null)
				img1 = this.ResizeImage(img1, this.fontheight * 2, this.fontheight * 2);
			
			return img1;
		}

		private void start_job(int a)
		{
			// Jobs with post_data are sent as POST, all others as GET with an empty body.
			if (this.todolist[a].post_data == null)
				do_http_request(
					this.todolist[a].url, "GET", "", a);
			else
				do_http_request(
					this.todolist[a].url, "POST", this.todolist[a].post_data, a);
		}

		private void do_http_request(string URL, string method, string postData, int index)
		{
			try
			{
				// The certificate policy is installed process-wide before each request.
				System.Net.ServicePointManager.CertificatePolicy = new AcceptAllCertificatePolicy();

				todolist[index].webRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(URL);
				todolist[index].webRequest.Accept = "*/*";
				todolist[index].webRequest.AllowAutoRedirect = true;
				// The request gives up after 60000 ms, that is 60 s.
				todolist[index].webRequest.Timeout = 60000;
				todolist[index].webRequest.Method = method;
                todolist[index].webRequest.UserAgent = "NokiaC5-00/061.005 (SymbianOS/9.3; U; Series60/3.2 Mozilla/5.0; Profile/MIDP-2.1 Configuration/CLDC-1.1) AppleWebKit/525 (KHTML, like Gecko) Version/3.0 Safari/525 3gpp-gba";
 				todolist[index].webRequest.UserAgent = "SonyEricssonM1i/R1BA Browser/Mozilla/4.0 (compatible; MSIE 6.0; Windows CE; IEMobile 8.12; MSIEMobile 6.5) Profile/MIDP-2.1 Configuration/CLDC-1.1";
                // Of the three UserAgent assignments above, only this last one remains on the
                // request.
                todolist[index].webRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 4.01; Windows CE; PPC; 240x320; PPC; Series60)";

				// A POST body is the ASCII form data with a urlencoded content type and its exact
				// byte length.
				if (todolist[index].webRequest.Method == "POST")
				{
					todolist[index].webRequest.AllowWriteStreamBuffering = true;
					todolist[index].webRequest.ContentType = "application/x-www-form-urlencoded";

					//Data sent in bytes
					System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();

					byte[] inputData = encoding.GetBytes(postData);

					todolist[index].webRequest.ContentLength = inputData.Length;

					//Writing data to request
					System.IO.Stream readStream = todolist[index].webRequest.GetRequestStream();
					readStream.Write(inputData, 0, inputData.Length);
					readStream.Close();
				}
				// The state object carries both the slot index and the request, so
				// FinishWebRequest can tell whether the slot still belongs to this request.
				todolist[index].webRequest.BeginGetResponse(
					new AsyncCallback(FinishWebRequest), new object[] { index, todolist[index].webRequest });
			}
			catch (Exception e) 
			{
				// A synchronous failure, such as an invalid URL or a broken request stream, marks
				// the slot FAILED directly.
				todolist[index].state = STATE_FAILED;
			}
		}

		private void FinishWebRequest(IAsyncResult result)
		{
			System.Net.HttpWebResponse response = null;
			bool is_binary = false;

			object[] job = (object[])result.AsyncState;
			int hhh = (int)job[0];
			System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)job[1];

			// The slot was killed or reused since this request started, so its result is dropped.
			if (todolist[hhh].webRequest != request)
				return;

			try
			{
				response = (System.Net.HttpWebResponse)request.EndGetResponse(result);

				if (response.StatusCode == System.Net.HttpStatusCode.OK)
				{
					if (todolist[hhh].typer == TYPE_HTML)
					{
						string page_url = response.ResponseUri.AbsoluteUri;
						int last_slash = page_url.LastIndexOf('/');
						if (last_slash != -1)
							this.baseurl = page_url.Substring(0, last_slash);
						else
							this.baseurl = page_url;

						if (page_url != null && page_url.Length > 10)
						{
							int host_end = page_url.IndexOf('/', 9);
							this.serverurl = page_url.Substring(0, host_end);
						}

					}
					System.IO.Stream response_stream = response.GetResponseStream();
					// Pages are saved as cache_dir\<hash> and images in the images folder, both
					// named by GetHashString of the job URL.
					if (todolist[hhh].typer == TYPE_HTML)
						todolist[hhh].filename = this.cache_dir + "\\" + GetHashString(todolist[hhh].url);
					else
						todolist[hhh].filename = Path.Combine(this.cache_dir_images, GetHashString(todolist[hhh].url));

					// An image request that returns a text content type gets the placeholder saved
					// in place of the body.
					if (todolist[hhh].typer == TYPE_IMG
						&& response.ContentType != null
						&& response.ContentType.StartsWith("text", System.StringComparison.CurrentCultureIgnoreCase) == true)
						copy_nofile_picture_file(todolist[hhh].filename);
					else
					{
						// A cabinet content type on a page request is saved to a fixed file in the
						// root folder and handed to the installer through STATE_CAB_READY.
						if (todolist[hhh].typer == TYPE_HTML
							&& response.ContentType != null
							&& response.ContentType.StartsWith("application/vnd.ms-cab-compressed", System.StringComparison.CurrentCultureIgnoreCase) == true)
						{
							todolist[hhh].filename = "\\kestrel.cab";
							try
							{
								using (System.IO.Stream stream = System.IO.File.Create(todolist[hhh].filename))
								{
									this.CopyStream(response_stream, stream);
									stream.Close();
								}
							}
							catch (Exception e)
							{
								// end_job clears webRequest here, so the later end_job call with
								// DONE or CAB_READY finds a mismatch and leaves the slot FAILED.
								this.end_job(hhh, request, STATE_FAILED);
							}
							is_binary = true;
						}
						else
						{
							try
							{
								using (System.IO.Stream stream = System.IO.File.Create(todolist[hhh].filename))
								{
									this.CopyStream(response_stream, stream);
								}
							}
							catch (Exception e)
							{
								this.end_job(hhh, request, STATE_FAILED);
							}
						}
					}
					if (is_binary == true)
					{
						this.end_job(hhh, request, STATE_CAB_READY);
					}
					else
						this.end_job(hhh, request, STATE_DONE);
				}
				else
					this.end_job(hhh, request, STATE_FAILED); // an answer other than OK

				response.Close();
			}
			catch (System.Net.WebException e)
			{
				// Abort from kill_all_jobs ends here as RequestCanceled; the slot has already been
				// reset, so nothing more is done.
				if (e.Status == System.Net.WebExceptionStatus.RequestCanceled)
					return;
				this.end_job(hhh, request, STATE_FAILED);
			}
			catch (System.Exception e)
			{
				this.end_job(hhh, request, STATE_FAILED);
			}
		}

		// Job hhh ends in the state given, unless it has been killed or handed a new request meanwhile
		private void end_job(int hhh, System.Net.HttpWebRequest request, int state)
		{
			// Comparing and setting inside the lock, the same lock kill_all_jobs takes when it
			// clears a slot, keeps a late result from overwriting a reset slot.
			lock (this.todolist)
			{
				if (todolist[hhh].webRequest != request)
					return;
				todolist[hhh].webRequest = null;
				todolist[hhh].state = state;
			}
		}

		public static byte[] GetHash(string inputString)
		{
			// MD5 of the UTF-8 bytes gives 16 bytes, used here only to build cache file names.
			HashAlgorithm algorithm = MD5.Create();
			return algorithm.ComputeHash(Encoding.UTF8.GetBytes(inputString));
		}

		public static string GetHashString(string inputString)
		{
			// Each byte becomes two uppercase hex digits (0x0A gives "0A"), so names are always 32
			// characters long.
			StringBuilder sb = new StringBuilder();
			foreach (byte b in GetHash(inputString))
				sb.Append(b.ToString("X2"));

			return sb.ToString();
		}

		private void CopyStream(System.IO.Stream input, System.IO.Stream output)
		{
			// Copies in 8 KB chunks until Read returns 0 at the end of the input.
			byte[] buffer = new byte[8192];
			int bytesRead;
			while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
			{
				output.Write(buffer, 0, bytesRead);
			}
		}

		private void nextHyperlink()
		{
			// Cycles forward: with hyperlinkId 3 the order is 0, 1, 2, 3, 0; when both are -1
			// after a parse, the first call gives 0.
			if (this.selectedHyperlink < this.hyperlinkId)
				this.selectedHyperlink++;
			else
				this.selectedHyperlink = 0;

			this.move_screen_to_hyperlink();
		}

		private void previousHyperlink()
		{
			// Moving backward stops at 0 and does not wrap.
			if (this.selectedHyperlink > 0)
			{
				this.selectedHyperlink--;
			}
			this.move_screen_to_hyperlink();
		}

		private void move_screen_to_hyperlink()
		{
			if (this.htmllist == null)
				return;
			int jj;
			for (jj = 0; jj < this.htmllist.Count; jj++)
			{
				htmldims item = (htmldims)this.htmllist[jj];
				if (this.selectedHyperlink == item.hyperlinkId)
				{
					bool is_on_screen = false;
					// An item counts as visible when its top-left or bottom-right corner is inside
					// the view; items larger than the screen always cause a scroll.
					int item_top = item.ypos - item.height;
					int item_bottom = item.ypos;
					int item_right = item.xpos + item.width;
					int item_left = item.xpos;
					if (item_top >= this.nPosY && item_top <= this.nPosY + this.screen_height
						&& item_left >= -this.nPosX && item_left <= (-this.nPosX) + this.screen_width)
						is_on_screen = true;
					else if (item_bottom >= this.nPosY && item_bottom <= this.nPosY + this.screen_height
						&& item_right >= -this.nPosX && item_right <= (-this.nPosX) + this.screen_width)
						is_on_screen = true;

					if (item.height > this.screen_height || item.width > this.screen_width)
						is_on_screen = false;
					if (is_on_screen == true)
						return;

					// The view is placed 40 pixels before the item: an item at xpos 300, ypos 500
					// gives nPosY 460 and nPosX -260, with both clamped at the page's top-left.
					this.nPosY = item.ypos - 40;
					if (this.nPosY < 0)
						this.nPosY = 0;
					this.nPosX = -(item.xpos - 40);
					if (this.nPosX > 0)
						this.nPosX = 0;

					this.rewrite();
					return;
				}
			}
		}

		protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
			// While the URL box has focus, typed characters stay there; otherwise they go to the
			// selected page item.
			if (this.textBoxURL.Focused == false)
			{
				this.do_a_char_input(e.KeyChar);
				e.Handled = true;
			}
		}

		private void do_a_char_input(char ch)
		{
			htmldims item2 = this.input_item;
			// Text only goes into a text field with a positive field_size; control characters
			// below 32 are ignored.
			if (item2 != null && ch >= 32 && item2.form_input_element_type == htmldims.FORM_INPUT_TYPE.INPUT_TYPE_TEXT && item2.field_size > 0)
			{
                // The first character sets barcode_time; each later one within 100 ms raises the
                // count, and a slower one ends the burst and clears both values.
                int now_ticks = Environment.TickCount;
                if (this.barcode_time != 0)
                {
                    if (now_ticks - this.barcode_time < 100)
                    {
                        this.barcode_antal_bytes_received++;
                        this.barcode_time = now_ticks;
                    }
                    else
                    {
                        this.barcode_antal_bytes_received = 0;
                        this.barcode_time = 0;
                    }
                }
                else
                {
                    this.barcode_time = now_ticks;
                }

                if (item2.cursor_pos >= 0 && item2.cursor_pos < item2.field_size)
                {
                    // The text is padded to field_size, then the character is inserted. With size
                    // 5, "ab" and cursor 2, the result is "abc  " with the cursor at 3; typing
                    // over a non-space leaves the cursor in place and pushes the text right,
                    // cutting it at 5.
                    while (item2.text.Length < item2.field_size)
                        item2.text = item2.text + " ";
                    bool do_move = false;
                    if (item2.text[item2.cursor_pos] == ' ')
                        do_move = true;
                    item2.text = item2.text.Insert(item2.cursor_pos, System.Convert.ToString(ch));
                    if (do_move == true && item2.cursor_pos < item2.field_size)
                        item2.cursor_pos++;
                    if (item2.text.Length > item2.field_size)
                        item2.text = item2.text.Substring(0, item2.field_size);
                    this.rewrite();
                }
            }

			// Any printable character toggles a selected checkbox, including the space that
			// ProcessDialogKey forwards.
			if (item2 != null && ch >= 32 && item2.form_input_element_type == htmldims.FORM_INPUT_TYPE.INPUT_TYPE_CHECKBOX)
			{
				if (item2.is_checked == true)
					item2.is_checked = false;
				else
					item2.is_checked = true;

                this.rewrite();
            }
		}

		private void do_enter(htmldims item)
		{
			// A link is followed; a form field submits through the first button of the same form
			// in htmllist order, and a method other than GET or POST does nothing.
			if (item == null)
				return;
			if (item.isLink == true)
			{
				this.link_was_clicked(item.link);
				return;
			}
			if (item.is_input == true)
			{
				// Find button in this form
				htmldims foundbutton = null;
				for (int jj = 0; foundbutton == null && jj < this.htmllist.Count; jj++)
				{
					htmldims item2 = (htmldims)this.htmllist[jj];
					if (item2.form_input_element_type == htmldims.FORM_INPUT_TYPE.INPUT_TYPE_BUTTON
						&& item2.form_id == item.form_id)
					{
						foundbutton = item2;
					}
				}
				if (foundbutton != null)
				{
					if (foundbutton.form_method != null && foundbutton.form_method.Equals("GET",
                        System.StringComparison.CurrentCultureIgnoreCase) == true)
					{
						string form_data = this.get_form_elements(foundbutton.form_id);
						this.form_get_was_clicked(foundbutton.form_action, form_data);
					}
					else
					{
						if (foundbutton.form_method != null && foundbutton.form_method.Equals("POST",
                            System.StringComparison.CurrentCultureIgnoreCase) == true)
						{
							string form_data = this.get_form_elements(foundbutton.form_id);
							this.form_post_was_clicked(foundbutton.form_action, form_data);
						}
					}
				}
			}
		}

		private void do_scroll(int x, int y)
		{
			// Positive y scrolls down and positive x scrolls right; the view stops at the page's
			// top and left edges.
			this.nPosY += y;
			this.nPosX -= x;

			if (this.nPosY < 0)
				this.nPosY = 0;
			if (this.nPosX > 0)
				this.nPosX = 0;
			this.rewrite();
		}

		protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
		{
			// Space is marked handled here as well, since OnKeyPress has already used it as a
			// character.
			if (this.textBoxURL.Focused == false && e.KeyCode == System.Windows.Forms.Keys.Space)
				e.Handled = true;
		}

		protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
		{
			// Dialog keys such as arrows, Tab and Return are passed to OnKeyDown first, so they
			// drive page navigation instead of moving focus between controls.
			if (this.textBoxURL.Focused == false)
			{
				System.Windows.Forms.KeyEventArgs e = new System.Windows.Forms.KeyEventArgs(keyData);
				this.OnKeyDown(e);
				// OnKeyDown marks Space handled without acting on it, so the space character is
				// delivered here as typed input.
				if (keyData == System.Windows.Forms.Keys.Space)
					this.OnKeyPress(new System.Windows.Forms.KeyPressEventArgs(' '));
				if (e.Handled == true)
					return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			htmldims item2 = this.input_item;
			if (this.textBoxURL.Focused == false)
			{
				// Space is handled only by OnKeyPress, which ProcessDialogKey calls for it.
				if (e.KeyCode == System.Windows.Forms.Keys.Space)
				{
					e.Handled = true;
					return;
				}
                if (e.KeyCode == System.Windows.Forms.Keys.Return)
                {
					e.Handled = true;
					// Find button in this form
					if (item2 != null)
					{
						this.do_enter(item2);
					}
					return;
				}
				if (e.KeyCode == System.Windows.Forms.Keys.Down)
				{
					e.Handled = true;

					// Down either scrolls by SCROLL_SIZE or selects the next hyperlink, depending
					// on param_arrow_scroll.
					if (this.param_arrow_scroll == true)
					{
						this.do_scroll(0, this.SCROLL_SIZE);
					}
					else
					{
						this.nextHyperlink();
					}
					this.rewrite();
				}

				if (e.KeyCode == System.Windows.Forms.Keys.Tab)
				{
					e.Handled = true;
					this.nextHyperlink();
					this.rewrite();
				}
				if (e.KeyCode == System.Windows.Forms.Keys.Up)
				{
					e.Handled = true;
					if (this.param_arrow_scroll == true)
					{
						this.do_scroll(0, -this.SCROLL_SIZE);
					}
					else
					{
						this.previousHyperlink();
					}
					this.rewrite();
				}
				if (e.KeyCode == System.Windows.Forms.Keys.Left)
				{
					e.Handled = true;

					// With an item selected, Left moves its cursor down to 0; without one, it
					// scrolls if arrow scrolling is on.
					if (item2 != null)
					{
						if (item2.cursor_pos > 0)
							item2.cursor_pos--;
						this.rewrite();
					}
					else
					{
						if (this.param_arrow_scroll == true)
						{
							this.do_scroll(-this.SCROLL_SIZE, 0);
						}
					}
				}
				if (e.KeyCode == System.Windows.Forms.Keys.Right)
				{
					e.Handled = true;
					if (item2 != null)
					{
						// The cursor goes no further than field_size - 1.
						if (item2.cursor_pos + 1 < item2.field_size)
							item2.cursor_pos++;
						this.rewrite();
					}
					else
					{
						if (this.param_arrow_scroll == true)
						{
							this.do_scroll(this.SCROLL_SIZE, 0);
						}
					}
				}
				if (e.KeyCode == System.Windows.Forms.Keys.Delete || e.KeyCode == System.Windows.Forms.Keys.Back)
				{
					e.Handled = true;
					// Deletes the character before the cursor and appends a space to keep the
					// padded length: "abc  " with cursor 3 becomes "ab   " with cursor 2. Without
					// a selected input, the key acts as Back.
					if (item2 != null && item2.is_input == true)
					{
						if (item2.cursor_pos > 0)
						{
							item2.text = item2.text.Remove(item2.cursor_pos - 1, 1) + " ";
							item2.cursor_pos--;
						}
						this.rewrite();
					}
					else
					{
						this.backknap_click(null, null);
					}
				}
			}
			else
			{
				base.OnKeyDown(e);
			}
		}

		private void rewrite()
		{
			// Only invalidates; drawing happens later in Form1_Paint.
			this.Invalidate();
		}

		protected override void OnClick(System.EventArgs e)
		{
		    base.OnClick(e);
		}

		private int click_time = 0;

		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			// The press time lets OnMouseUp treat only touches longer than 150 ms as taps.
			this.click_time = Environment.TickCount;

			// A tap while the wait cursor shows aborts the current download.
			if (System.Windows.Forms.Cursor.Current == System.Windows.Forms.Cursors.WaitCursor)
			{
				this.abort_connection();
			}
			// Taking focus from the URL box sends later keys to the page.
			this.Focus();

			this.move_flag = false;
			this.last_mouse_x = e.X;
			this.last_mouse_y = e.Y;
			this.click_last_mouse_x = e.X;
			this.click_last_mouse_y = e.Y;
			base.OnMouseDown(e);
		}

		private string get_form_elements(int form_id)
		{
			string result = "";
			bool is_first_element = true;

			// Builds name=value pairs joined by '&' for text fields and checked checkboxes of the
			// form, in list order; values are trimmed and escaped, names only trimmed. For example
			// "q=bob%20smith&keep=1".
			for (int jj = 0; jj < this.htmllist.Count; jj++)
			{
				htmldims item2 = (htmldims)this.htmllist[jj];
				if (item2.is_input == true
				&& item2.form_input_element_type == htmldims.FORM_INPUT_TYPE.INPUT_TYPE_TEXT &&
					item2.form_id == form_id)
				{
					if (is_first_element == false)
						result += "&";
					result += item2.form_input_element_name.Trim() + "=" + System.Uri.EscapeDataString(item2.text.Trim());

					is_first_element = false;
				}
				if (item2.is_input == true && item2.form_input_element_type == htmldims.FORM_INPUT_TYPE.INPUT_TYPE_CHECKBOX
					&& item2.form_id == form_id && item2.is_checked == true)
				{
					if (is_first_element == false)
						result += "&";
					result += item2.form_input_element_name.Trim() + "=" + System.Uri.EscapeDataString(item2.text.Trim());

					is_first_element = false;
				}
			}
			return result;
		}

		private bool is_diff_small(int a, int b)
		{
			int diff = 0;

			// Two values are close when they are at most 10 apart: 100 and 108 are close, 100 and
			// 111 are not.
			if (a >= b)
				diff = a - b;
			else
				diff = b - a;
			if (diff <= 10)
				return true;
			return false;
		}

		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs ee)
		{
			// A tap must move at most 10 pixels and last over 150 ms; with scrolling off, any
			// duration counts because it is forced to 151.
			int when = Environment.TickCount - this.click_time;

			if (this.param_allow_scroll == false)
			{
				when = 151;
			}
			if (this.htmllist != null
				&& this.is_diff_small(this.click_last_mouse_x, ee.X)
				&& this.is_diff_small(this.click_last_mouse_y, ee.Y)
				&& when > 150)
			{
				bool do_hide_keyboard = true;

				// Screen coordinates become page coordinates by undoing the view offsets.
				int qx = ee.X - this.nPosX;
				int qy = ee.Y + this.nPosY;
				this.move_flag = false;
				this.click_last_mouse_x = 0;
				this.click_last_mouse_y = 0;

				// Every item under the point is processed, not only the first one found.
				for (int jj = 0; jj < this.htmllist.Count; jj++)
				{
					htmldims item2 = (htmldims)this.htmllist[jj];
					if (item2.isLink == true
						&& qx >= item2.xpos && qx <= item2.xpos + item2.width
						&& qy >= item2.ypos - item2.height && qy <= item2.ypos)
					{
						this.link_was_clicked(item2.link);
					}
					if (item2.is_input == true
						&& qx >= item2.xpos && qx <= item2.xpos + item2.width
						&& qy >= item2.ypos - item2.height && qy <= item2.ypos)
					{
						if (item2.form_input_element_type == htmldims.FORM_INPUT_TYPE.INPUT_TYPE_TEXT)
						{
							do_hide_keyboard = false;
							// The first tap on a text field selects it; a second tap places the
							// cursor at the tapped character, for example 25 pixels in with
							// char_width 8 gives position 3.
							if (this.selectedHyperlink != item2.hyperlinkId)
							{
								this.selectedHyperlink = item2.hyperlinkId;
							}
							else
							{
								int curpos = qx - item2.xpos;
								if (item2.char_width != 0)
									item2.cursor_pos = curpos / item2.char_width;
							}
						}

						if (item2.form_input_element_type == htmldims.FORM_INPUT_TYPE.INPUT_TYPE_CHECKBOX)
						{
							if (item2.is_checked == true)
								item2.is_checked = false;
							else
								item2.is_checked = true;
						}

						if (item2.form_input_element_type == htmldims.FORM_INPUT_TYPE.INPUT_TYPE_BUTTON)
						{
							if (item2.form_method != null && item2.form_method.Equals("GET",
								System.StringComparison.CurrentCultureIgnoreCase) == true)
							{
								string form_data = this.get_form_elements(item2.form_id);
								this.form_get_was_clicked(item2.form_action, form_data);
							}
							else
								if (item2.form_method != null && item2.form_method.Equals("POST",
									 System.StringComparison.CurrentCultureIgnoreCase) == true)
								{
									string form_data = this.get_form_elements(item2.form_id);
									this.form_post_was_clicked(item2.form_action, form_data);
								}
						}
					}
				}
				// The input panel is closed unless the tap landed on a text field.
				if (do_hide_keyboard == true)
					this.inputPanel1.Enabled = false;
				this.rewrite();
			}

			base.OnMouseUp(ee);
		}

		private bool move_flag = false;

		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			// Without scrolling enabled or a pressed button, moves are passed on untouched.
			if (this.param_allow_scroll == false || e.Button == System.Windows.Forms.MouseButtons.None)
			{
				base.OnMouseMove(e);
				return;
			}
			this.move_flag = true;
			// Content follows the pen: moving up 30 pixels adds 30 to nPosY; the view stops at the
			// page's top and left edges.
			int delta = e.Y - this.last_mouse_y;
			this.nPosY += -delta;
			if (this.nPosY < 0)
				this.nPosY = 0;

			delta = e.X - this.last_mouse_x;
			this.nPosX += delta;
			if (this.nPosX > 0)
				this.nPosX = 0;

			this.last_mouse_x = e.X;
			this.last_mouse_y = e.Y;
			this.rewrite();
			base.OnMouseMove(e);
		}

		/// <summary>
		/// Form1_Paint fills the whole area in the off-screen bitmap, so the default background
		/// erase is skipped.
		/// </summary>
		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
		}

		private void show_demo_dialog()
		{
			// Licensed copies never count; otherwise the count runs from democount and the notice
			// shows whenever it passes 5, after which it restarts at 0.
			if (this.license_ok == false)
			{
				this.democount++;
				if (democount > 5)
				{
					this.democount = 0;
					MessageBox.Show("Unlicensed software.\r\n" +
						"For demo purposes only.\r\n" +
						"Paid version removes this dialog.\r\n\r\nCopyrght(c) SolriRel Aps\r\n\r\nhttp://kestrel.example", "Kestrel mBrowser", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
				}
			}
		}

		private void Form1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// If the off-screen bitmap cannot be allocated, the scanner is shut down and the
			// application exits.
			if (offScreenBmp == null)
			{
				try
				{
					offScreenBmp = new Bitmap(this.screen_width, screen_height);
					offScreenDC = Graphics.FromImage(offScreenBmp);
				}
				catch (System.Exception oex)
				{
					offScreenBmp = null;
					MessageBox.Show("Out of memory. Stop some programs or reboot");
					this.Close_symbol_api();
					Application.Exit();
				}
			}

			// input_item is rebuilt while drawing, so only the selected item actually drawn
			// becomes the target for input.
			this.input_item = null;

			Rectangle rect1;
			SolidBrush solidBrushBG = new SolidBrush(this.color_bg);

			offScreenDC.FillRectangle(solidBrushBG, this.ClientRectangle);
			solidBrushBG.Dispose();

			if (this.htmllist != null)
			{
				// Items are drawn only while a page is shown, or when the URL box is empty and the
				// initial list is present.
				if (this.todolist[HTML_JOB].state == STATE_DISPLAY_IT || this.textBoxURL.Text.Length == 0)
				{
					for (int jj = 0; jj < this.htmllist.Count; jj++)
					{
						htmldims item = (htmldims)this.htmllist[jj];
						bool is_displayed = false;
						int item_top = item.ypos - item.height;
						int item_bottom = item.ypos;
						// Items larger than the screen are always drawn; others only when their
						// top or bottom edge lies inside the visible band.
						if (item.height > this.screen_height || item.width > this.screen_width)
							is_displayed = true;
						else if (item_top >= this.nPosY && item_top <= this.nPosY + this.screen_height)
							is_displayed = true;
						else if (item_bottom >= this.nPosY && item_bottom <= this.nPosY + this.screen_height)
							is_displayed = true;

						if (is_displayed == true)
						{
							if (item.isImage)
							{
								if (item.image != null)
								{
									// A selected image link gets a one-pixel red frame just
									// outside the image.
									if (item.isLink && this.selectedHyperlink == item.hyperlinkId)
									{
										using (SolidBrush sb = new SolidBrush(Color.Red))
										{
											rect1 = new Rectangle(this.nPosX + item.xpos - 1, item.ypos - (this.nPosY + item.height + 1), item.width + 2, 1);
											offScreenDC.FillRectangle(sb, rect1);
											rect1 = new Rectangle(this.nPosX + item.xpos - 1, item.ypos - (this.nPosY + 1), item.width + 2, 1);
											offScreenDC.FillRectangle(sb, rect1);
											rect1 = new Rectangle(this.nPosX + item.xpos - 1, item.ypos - (this.nPosY + item.height + 1), 1, item.height + 1);
											offScreenDC.FillRectangle(sb, rect1);
											rect1 = new Rectangle(this.nPosX + item.xpos + item.width + 2, item.ypos - (this.nPosY + item.height + 1), 1, item.height + 1);
											offScreenDC.FillRectangle(sb, rect1);
										}
									}
									System.Drawing.Imaging.ImageAttributes wrapMode = new System.Drawing.Imaging.ImageAttributes();

									System.Drawing.Bitmap bmp1 = (System.Drawing.Bitmap)item.image;
									// When the top-left and top-right pixels have the same color,
									// that color is drawn as transparent.
									if (item.image_transparent == true)
									{
										System.Drawing.Color top_left = bmp1.GetPixel(0, 0);
										int top_right = bmp1.GetPixel(bmp1.Width - 1, 0).ToArgb();
										if (top_left.ToArgb() == top_right)
											wrapMode.SetColorKey(top_left, top_left);
									}
									rect1 = new Rectangle(this.nPosX + item.xpos, item.ypos - (this.nPosY + item.height), item.width, item.height);
									offScreenDC.DrawImage(item.image, rect1, 0, 0,
										item.image.Width, item.image.Height, GraphicsUnit.Pixel, wrapMode);
									wrapMode.Dispose();
								}
							}
							else
							{
								Color clr1 = item.color;
								// Links are drawn in red; the selected link gets a red background,
								// white text, and becomes input_item.
								if (item.isLink == true)
								{
									if (this.selectedHyperlink == item.hyperlinkId)
									{
										using (SolidBrush backbrush = new SolidBrush(Color.Red))
										{
											rect1 = new Rectangle(this.nPosX + item.xpos, item.ypos - (this.nPosY + item.height), item.width, item.height + 1);
											offScreenDC.FillRectangle(backbrush, rect1);
											this.input_item = item;
                                        }
                                        clr1 = Color.White;
                                    }
									else
										clr1 = Color.Red;
                                }
								// Text fields get a white box; when selected, the cell at
								// char_width x cursor_pos is tinted light blue as the cursor, and
								// a light-blue frame is drawn around the box.
								if (item.is_input == true && item.form_input_element_type == htmldims.FORM_INPUT_TYPE.INPUT_TYPE_TEXT)
								{
									using (SolidBrush br = new SolidBrush(Color.LightGray))
									{
									    using (SolidBrush br2 = new SolidBrush(Color.White))
									    {
									        using (SolidBrush br3 = new SolidBrush(Color.Black))
									        {
									            using (SolidBrush br4 = new SolidBrush(Color.LightBlue))
									            {
									                if (this.selectedHyperlink == item.hyperlinkId)
									                {
									                    rect1 = new Rectangle(this.nPosX + item.xpos - 1, (item.ypos - this.nPosY) - item.height - 1,
									                        item.width + 2, item.height + 2);
									                    offScreenDC.FillRectangle(br2, rect1);

									                    rect1 = new Rectangle(this.nPosX + item.xpos + item.char_width * item.cursor_pos, (item.ypos - this.nPosY) - item.height - 1,
									                        item.char_width, item.height + 2);
									                    offScreenDC.FillRectangle(br4, rect1);

									                    this.input_item = item;
									                    rect1 = new Rectangle(this.nPosX + item.xpos - 1, item.ypos - (this.nPosY + item.height + 1), item.width + 2, 2);
									                    offScreenDC.FillRectangle(br4, rect1);
									                    rect1 = new Rectangle(this.nPosX + item.xpos - 1, item.ypos - (this.nPosY + 1), item.width + 2, 2);
									                    offScreenDC.FillRectangle(br4, rect1);
									                    rect1 = new Rectangle(this.nPosX + item.xpos - 1, item.ypos - (this.nPosY + item.height + 1), 2, item.height + 1);
									                    offScreenDC.FillRectangle(br4, rect1);
									                    rect1 = new Rectangle(this.nPosX + item.xpos + item.width + 2, item.ypos - (this.nPosY + item.height + 1), 2, item.height + 1);
									                    offScreenDC.FillRectangle(br4, rect1);
									                }
									                else
									                {
									                    rect1 = new Rectangle(this.nPosX + item.xpos - 1, (item.ypos - this.nPosY) - item.height - 1,
									                        item.width + 2, item.height + 2);
									                    offScreenDC.FillRectangle(br2, rect1);
									                    rect1 = new Rectangle(this.nPosX + item.xpos - 1, item.ypos - (this.nPosY + item.height + 1), item.width + 2, 1);
									                    offScreenDC.FillRectangle(br3, rect1);
									                    rect1 = new Rectangle(this.nPosX + item.xpos - 1, item.ypos - (this.nPosY + 1), item.width + 2, 1);
									                    offScreenDC.FillRectangle(br, rect1);
									                    rect1 = new Rectangle(this.nPosX + item.xpos - 1, item.ypos - (this.nPosY + item.height + 1), 1, item.height + 1);
									                    offScreenDC.FillRectangle(br3, rect1);
									                    rect1 = new Rectangle(this.nPosX + item.xpos + item.width + 2, item.ypos - (this.nPosY + item.height + 1), 1, item.height + 1);
									                    offScreenDC.FillRectangle(br, rect1);
									                }
									            }
									        }
									    }
									}
									using (SolidBrush br2 = new SolidBrush(clr1))
									{
									    offScreenDC.DrawString(item.text, item.font, br2, (float)(this.nPosX + item.xpos),
									        (float)(item.ypos - (this.nPosY + item.height)));
									}
								}
								else
									if (item.is_input == true && item.form_input_element_type == htmldims.FORM_INPUT_TYPE.INPUT_TYPE_BUTTON)
									{
									    using (SolidBrush br = new SolidBrush(Color.LightGray))
									    {
									        using (SolidBrush br2 = new SolidBrush(Color.White))
									        {
									            using (SolidBrush br3 = new SolidBrush(Color.Black))
									            {
									                using (SolidBrush br4 = new SolidBrush(Color.LightBlue))
									                {
									                    rect1 = new Rectangle(this.nPosX + item.xpos - 1, (item.ypos - this.nPosY) - item.height - 1,
									                        item.width + 2, item.height + 2);
									                    // A selected button is filled light blue and becomes
									                    // input_item; the others are gray with a light
									                    // top-left and dark bottom-right edge.
									                    if (this.selectedHyperlink == item.hyperlinkId)
									                    {
									                        this.input_item = item;
									                        offScreenDC.FillRectangle(br4, rect1);
									                    }
									                    else
									                        offScreenDC.FillRectangle(br, rect1);
									                    rect1 = new Rectangle(this.nPosX + item.xpos - 1, item.ypos - (this.nPosY + item.height + 1), item.width + 2, 1);
									                    offScreenDC.FillRectangle(br2, rect1);
									                    rect1 = new Rectangle(this.nPosX + item.xpos - 1, item.ypos - (this.nPosY + 1), item.width + 2, 1);
									                    offScreenDC.FillRectangle(br3, rect1);
									                    rect1 = new Rectangle(this.nPosX + item.xpos - 1, item.ypos - (this.nPosY + item.height + 1), 1, item.height + 1);
									                    offScreenDC.FillRectangle(br2, rect1);
									                    rect1 = new Rectangle(this.nPosX + item.xpos + item.width + 2, item.ypos - (this.nPosY + item.height + 1), 1, item.height + 1);
									                    offScreenDC.FillRectangle(br3, rect1);
									                }
									            }                                            
							            	}
	    								}
							            using (SolidBrush br = new SolidBrush(clr1))
							            {
							                offScreenDC.DrawString(item.text, item.font, br, (float)(this.nPosX + item.xpos),
							                    (float)(item.ypos - (this.nPosY + item.height)));
							            }
							        }
								else
									if (item.is_input == true && item.form_input_element_type == htmldims.FORM_INPUT_TYPE.INPUT_TYPE_CHECKBOX)
									{
										using (SolidBrush brs = new SolidBrush(clr1))
										using (Pen pen = new Pen(Color.Black, 1.0f))
										using (Pen pen2 = new Pen(Color.Blue, 1.0f))
										{
											// Checkboxes are drawn as a box, blue when selected,
											// with a "v" mark when checked.
											if (this.selectedHyperlink == item.hyperlinkId)
												this.input_item = item;
											if (this.selectedHyperlink == item.hyperlinkId)
												offScreenDC.DrawRectangle(pen2, this.nPosX + item.xpos, ((item.height / 3) + (item.ypos - (this.nPosY + item.height))), item.width / 2, ((item.height * 2) / 4));
											else
												offScreenDC.DrawRectangle(pen, this.nPosX + item.xpos, ((item.height / 3) + (item.ypos - (this.nPosY + item.height))), item.width / 2, ((item.height * 2) / 4));

											if (item.is_checked == true)
												offScreenDC.DrawString("v", item.font, brs, (float)(this.nPosX + item.xpos + item.width / 6),
													(float)(item.ypos - (this.nPosY + item.height)));
										}
									}
									else
									{
										using (SolidBrush br2 = new SolidBrush(clr1))
										{
											offScreenDC.DrawString(item.text, item.font, br2, (float)(this.nPosX + item.xpos), (float)(item.ypos - (this.nPosY + item.height)));
										}
									}
							}
							this.maxPageHeight = item.ypos;
						}
					}
				}
			}
			// One copy of the finished off-screen bitmap to the screen.
			this.clientDC.DrawImage(this.offScreenBmp, 0, 0);
		}

		private void load_registry()
		{
			String ss = null;
			try
			{
				// Settings are read from a subkey of HKCU\Software; keys are created if missing,
				// and any exception leaves the remaining fields at their current values.
				Microsoft.Win32.RegistryKey software_key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software");
				using (Microsoft.Win32.RegistryKey solrirel_key = software_key.CreateSubKey("SolriRel"))
				{
					using (Microsoft.Win32.RegistryKey mbrowser_key = solrirel_key.CreateSubKey("mBrowser"))
					{
						// Flags are stored as the strings "1" and "0"; any other value counts as
						// false.
						this.param_start_page = (String)mbrowser_key.GetValue("home", "http://kestrel.example/ce/page1.htm");
						ss = (String)mbrowser_key.GetValue("wrap", "0");
						if (ss != null && ss.Equals("1") == true) this.param_wrap = true;
						else this.param_wrap = false;
						ss = (String)mbrowser_key.GetValue("meta", "1");
						if (ss != null && ss.Equals("1") == true) this.param_meta = true;
						else this.param_meta = false;
						this.param_company = (String)mbrowser_key.GetValue("company", "");
						this.param_lickey = (String)mbrowser_key.GetValue("lickey", "");
					    // A font size or cache size that cannot be parsed falls back to 10 or 1.
					    ss = (String)mbrowser_key.GetValue("fontsize","10");
						if (ss != null)
						{
							try { this.param_fontsize = Convert.ToInt32(ss, 10); }
							catch (Exception e3) { this.param_fontsize = 10; }
						}
						else this.param_fontsize = 10;
						ss = (String)mbrowser_key.GetValue("cachesize", "1");
						if (ss != null)
						{
							try { this.param_cache_size = Convert.ToInt32(ss, 10); }
							catch (Exception e3) { this.param_cache_size = 1; }
						}
						else this.param_cache_size = 1;

						ss = (String)mbrowser_key.GetValue("xbg", "0");
						if (ss != null && ss.Equals("1") == true) this.param_x_background = true;
						else this.param_x_background = false;

                        ss = (String)mbrowser_key.GetValue("keyboard", "0");
                        if (ss != null && ss.Equals("1") == true) this.param_always_keyboard_icon = true;
                        else this.param_always_keyboard_icon = false;

						ss = (String)mbrowser_key.GetValue("images", "1");
						if (ss != null && ss.Equals("1") == true) this.param_show_images = true;
						else this.param_show_images = false;
						
						ss = (String)mbrowser_key.GetValue("arrow", "0");
                        if (ss != null && ss.Equals("1") == true) this.param_arrow_scroll = true;
                        else this.param_arrow_scroll = false;

                        ss = (String)mbrowser_key.GetValue("scroll", "1");
                        if (ss != null && ss.Equals("1") == true) this.param_allow_scroll = true;
                        else this.param_allow_scroll = false;
						
						ss = (String)mbrowser_key.GetValue("autoenter", "0");
                        if (ss != null && ss.Equals("1") == true) this.param_auto_enter = true;
                        else this.param_auto_enter = false;
						
						ss = (String)mbrowser_key.GetValue("autotab", "0");
                        if (ss != null && ss.Equals("1") == true) this.param_auto_tab = true;
                        else this.param_auto_tab = false;
						
						ss = (String)mbrowser_key.GetValue("autoconnect", "1");
                        if (ss != null && ss.Equals("1") == true) this.param_auto_connect = true;
                        else this.param_auto_connect = false;

					    mbrowser_key.Close();
					}
					solrirel_key.Close();
				}
				software_key.Close();
			}
			catch (Exception eee3)
			{
			}
		}

		public void save_registry()
		{
			try
			{
				// Writes the same value names that load_registry reads, skipping null strings, and
				// flushes each key; errors are ignored.
				Microsoft.Win32.RegistryKey software_key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software");
				using (Microsoft.Win32.RegistryKey solrirel_key = software_key.CreateSubKey("SolriRel"))
				{
					using (Microsoft.Win32.RegistryKey mbrowser_key = solrirel_key.CreateSubKey("mBrowser"))
					{
						if (this.param_company != null)
							mbrowser_key.SetValue("company", (this.param_company));
						if (this.param_lickey != null)
							mbrowser_key.SetValue("lickey", (this.param_lickey));
						if (this.param_start_page != null)
							mbrowser_key.SetValue("home", (this.param_start_page));
						if (this.param_wrap == true)
							mbrowser_key.SetValue("wrap", "1");
						else
							mbrowser_key.SetValue("wrap", "0");
						if (this.param_meta == true)
							mbrowser_key.SetValue("meta", "1");
						else
							mbrowser_key.SetValue("meta", "0");

						mbrowser_key.SetValue("fontsize", System.Convert.ToString(this.param_fontsize));
						mbrowser_key.SetValue("cachesize", System.Convert.ToString(this.param_cache_size));

						if (this.param_x_background == true)
							mbrowser_key.SetValue("xbg", "1");
						else
							mbrowser_key.SetValue("xbg", "0");

						if (this.param_always_keyboard_icon == true)
							mbrowser_key.SetValue("keyboard", "1");
						else
							mbrowser_key.SetValue("keyboard", "0");

						if (this.param_show_images == true)
							mbrowser_key.SetValue("images", "1");
						else
							mbrowser_key.SetValue("images", "0");

						if (this.param_arrow_scroll == true)
							mbrowser_key.SetValue("arrow", "1");
						else
							mbrowser_key.SetValue("arrow", "0");

						if (this.param_allow_scroll == true)
							mbrowser_key.SetValue("scroll", "1");
						else
							mbrowser_key.SetValue("scroll", "0");

						if (this.param_auto_enter == true)
							mbrowser_key.SetValue("autoenter", "1");
						else
							mbrowser_key.SetValue("autoenter", "0");

						if (this.param_auto_tab == true)
							mbrowser_key.SetValue("autotab", "1");
						else
							mbrowser_key.SetValue("autotab", "0");

						if (this.param_auto_connect == true)
							mbrowser_key.SetValue("autoconnect", "1");
						else
							mbrowser_key.SetValue("autoconnect", "0");


						mbrowser_key.Flush();
						mbrowser_key.Close();
					}
					solrirel_key.Flush();
					solrirel_key.Close();
				}
				software_key.Flush();
				software_key.Close();
			}
			catch (Exception eee3)
			{ }
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes the designer components; the off-screen bitmap, its Graphics and clientDC
			// are not disposed here.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Despite the name, a certificate is accepted only when certificateProblem is 0; any
		/// reported problem rejects it.
		/// </summary>
		private sealed class AcceptAllCertificatePolicy : System.Net.ICertificatePolicy
		{
			private const uint CERT_E_UNTRUSTEDROOT = 0x800B0109;

			public bool CheckValidationResult(
			   System.Net.ServicePoint srvPoint, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Net.WebRequest request, int certificateProblem)
			{
				return certificateProblem == 0;
			}
		}

		private System.Windows.Forms.TextBox textBoxURL;
		private System.Windows.Forms.Button goknap;
		private System.Windows.Forms.Button buttonexit;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
		private System.Windows.Forms.TrackBar trackBar1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// KeyPreview lets the form's key handlers see keys before child controls; Paint is wired
		/// to Form1_Paint here.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBoxURL = new System.Windows.Forms.TextBox();
			this.goknap = new System.Windows.Forms.Button();
			this.buttonexit = new System.Windows.Forms.Button();
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.SuspendLayout();
			// 
			// textBoxURL
			// 
			this.textBoxURL.Location = new System.Drawing.Point(26, 4);
			this.textBoxURL.Name = "textBoxURL";
			this.textBoxURL.Size = new System.Drawing.Size(174, 21);
			this.textBoxURL.TabIndex = 0;
			this.textBoxURL.TabStop = false;
			this.textBoxURL.GotFocus += new System.EventHandler(this.textBoxURL_GotFocus);
			this.textBoxURL.KeyPress += new System.Windows.Forms.KeyPressEventHandler(textBoxURL_KeyPress);
			// 
			// goknap
			// 
			this.goknap.Location = new System.Drawing.Point(204, 4);
			this.goknap.Name = "goknap";
			this.goknap.Size = new System.Drawing.Size(34, 23);
			this.goknap.TabIndex = 1;
			this.goknap.Text = "Go";
			this.goknap.Click += new System.EventHandler(this.goknap_Click);
			// 
			// buttonexit
			// 
			this.buttonexit.Location = new System.Drawing.Point(3, 4);
			this.buttonexit.Name = "buttonexit";
			this.buttonexit.Size = new System.Drawing.Size(20, 23);
			this.buttonexit.TabIndex = 2;
			this.buttonexit.Text = "x";
			this.buttonexit.Click += new System.EventHandler(this.buttonexit_Click);
			// 
			// trackBar1
			// 
			this.trackBar1.Location = new System.Drawing.Point(26, 31);
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(174, 42);
			this.trackBar1.TabIndex = 3;
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
			this.ClientSize = new System.Drawing.Size(240, 220);
			this.Controls.Add(this.trackBar1);
			this.Controls.Add(this.buttonexit);
			this.Controls.Add(this.goknap);
			this.Controls.Add(this.textBoxURL);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.Name = "Form1";
			this.Text = "mBrowser";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.Form1_Paint);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
