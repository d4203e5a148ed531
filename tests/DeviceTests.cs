/*
 * Checks the handheld features of Form1 through the Browser driver. A barcode line appended to the
 * BARCODE_SCANS file fills the page's field and, with autoenter set, submits the form. The
 * keyboard button toggles InputPanel.Enabled, and the X button either closes the browser or, with
 * xbg, minimises it. A CAB answer is saved to disk, and the toolbar hides itself until "more" is
 * pressed. Each test sets its own registry settings through the Browser constructor.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Xunit;

namespace mbrowser.Tests
{
	public class DeviceTests
	{
		/// <summary>
		/// The page has one text field named code and a GET submit to /scan, so a submitted scan
		/// appears in the server log as the query code=....
		/// </summary>
		const string FORM_PAGE = "<html><body><form action=\"/scan\" method=\"GET\">Code <input type=\"text\" name=\"code\" size=\"13\"><input type=\"submit\" value=\"Send\"></form></body></html>";

		[Fact]
		public void a_scan_is_typed_into_the_selected_field_and_autoenter_submits_it()
		{
			// An empty temp file: InitBarcode takes its length, 0, as the starting offset, so
			// every line appended afterwards counts as new.
			string scans = Path.GetTempFileName();
			// This is set before the Browser is made, because InitBarcode reads BARCODE_SCANS only
			// when it runs.
			Environment.SetEnvironmentVariable("BARCODE_SCANS", scans);
			try
			{
				using (PageServer server = new PageServer())
				{
					server.pages["/form.html"] = FORM_PAGE;
					server.pages["/scan"] = "<html><body>Scanned</body></html>";
					using (Browser b = new Browser("home", server.url + "/form.html", "autoenter", "1"))
					{
						Assert.True(b.wait(() => b.item("Code") != null));
						// Leaves time for a read to be armed with StartScan; lines appended while
						// no read is armed are skipped rather than scanned.
						System.Threading.Thread.Sleep(300);
						// The newline ends the line. The scanner's 100 ms timer picks it up and
						// hands over the digits as one SUCCESS scan.
						File.AppendAllText(scans, "5701234567890\n");
						Assert.True(b.wait(() => b.shows("Scanned")));
						// The trailing space is the separator before the empty body, so the query
						// must end just after the digits.
						Assert.True(server.was_asked("GET /scan?code=5701234567890 "));
					}
				}
			}
			finally
			{
				// Cleared so that later browsers find no scanner, since InitBarcode answers false
				// without the variable.
				Environment.SetEnvironmentVariable("BARCODE_SCANS", null);
				File.Delete(scans);
			}
		}

		[Fact]
		public void keyboard_button_turns_the_input_panel_on_and_off()
		{
			using (Browser b = new Browser("home", ""))
			{
				// InputPanel.Enabled changes, and raises EnabledChanged, only when the new value
				// differs from the old.
				InputPanel panel = (InputPanel)b.field("inputPanel1");
				b.click(b.knap("keyboardKnap"));
				Assert.True(panel.Enabled);
				b.click(b.knap("keyboardKnap"));
				Assert.False(panel.Enabled);
			}
		}

		[Fact]
		public void x_closes_the_browser()
		{
			using (Browser b = new Browser("home", ""))
			{
				b.click(b.control<Button>("buttonexit"));
				// Returns true only once the browser's thread has ended, because the condition
				// itself never holds.
				Assert.True(b.wait(() => false));
			}
		}

		[Fact]
		public void x_with_xbg_goes_to_the_background_and_comes_back_full_screen_on_focus()
		{
			using (Browser b = new Browser("home", "", "xbg", "1"))
			{
				b.click(b.control<Button>("buttonexit"));
				Assert.True(b.on_ui(() => b.form.Visible && b.form.has_been_minimized));
				Assert.Equal(FormBorderStyle.FixedDialog, b.on_ui(() => b.form.FormBorderStyle));

				// Called through reflection, as the window would be on regaining focus; it must
				// restore the full-screen borderless form.
				b.call("OnGotFocus", EventArgs.Empty);
				Assert.False(b.form.has_been_minimized);
				Assert.Equal(FormBorderStyle.None, b.on_ui(() => b.form.FormBorderStyle));
			}
		}

		[Fact]
		public void a_cab_answer_is_saved_and_handed_to_wceload_then_the_browser_goes_back()
		{
			using (PageServer server = new PageServer())
			{
				// Begins with the letters MSCF, as cabinet files do; the saved file must match
				// these eight bytes exactly.
				byte[] cab = new byte[] { (byte)'M', (byte)'S', (byte)'C', (byte)'F', 0, 1, 2, 3 };
				server.pages["/a.html"] = "<html><body>Before the install</body></html>";
				server.files["/app.cab"] = cab;
				server.types["/app.cab"] = "application/vnd.ms-cab-compressed";
				using (Browser b = new Browser("home", server.url + "/a.html"))
				{
					Assert.True(b.wait(() => b.shows("Before the install")));
					b.go(server.url + "/app.cab");
					Assert.True(b.wait(() => server.was_asked("GET /app.cab")));
					// After the download, the browser must return to the page it showed before,
					// with that page's URL in the box.
					Assert.True(b.wait(() => b.url == server.url + "/a.html" && b.shows("Before the install")));
					Assert.Equal(cab, File.ReadAllBytes("\\kestrel.cab"));
					Assert.False(b.form.has_been_minimized);
				}
			}
		}

		[Fact]
		public void toolbar_hides_itself_and_more_brings_it_back()
		{
			using (PageServer server = new PageServer())
			{
				server.pages["/a.html"] = "<html><body>Quiet page</body></html>";
				using (Browser b = new Browser("home", server.url + "/a.html"))
				{
					Assert.True(b.wait(() => b.shows("Quiet page")));
					// The toolbar hides on its own after the page loads, so this polls until the
					// menu button is gone.
					Assert.True(b.wait(() => !b.knap("menuKnap").Visible));
					Assert.False(b.visible(b.control<TextBox>("textBoxURL")));
					Assert.True(b.visible(b.knap("moreKnap")));
					b.click(b.knap("moreKnap"));
					Assert.True(b.visible(b.knap("menuKnap")));
					Assert.True(b.visible(b.control<TextBox>("textBoxURL")));
				}
			}
		}
	}
}
