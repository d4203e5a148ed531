/*
 * Works the options dialog through Browser.menu, whose action runs on the open optionForm. OK
 * saves the fields to the registry and Cancel keeps the saved values. The home, refresh and exit
 * buttons act on the browser. A second browser made without settings must start from what the
 * first one saved. The other test checks that a licence key not matching its company is refused
 * and that the demo message comes on every third navigation.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace mbrowser.Tests
{
	public class OptionTests
	{
		[Fact]
		public void options_dialog_saves_what_is_confirmed_keeps_what_is_cancelled_and_exits()
		{
			using (PageServer server = new PageServer())
			{
				server.pages["/one.html"] = "<html><body>Page one</body></html>";
				server.pages["/two.html"] = "<html><body>Page two</body></html>";
				// These are set inside the dialog action and checked only after menu returns, once
				// the dialog has closed.
				string licence = null, network = null;
				using (Browser b = new Browser("home", server.url + "/one.html"))
				{
					Assert.True(b.wait(() => b.shows("Page one")));
					b.menu(f =>
					{
						licence = Browser.in_form<Label>(f, "labelLicense").Text;
						network = Browser.in_form<Label>(f, "labelNetwork").Text;
						Assert.Equal(server.url + "/one.html", Browser.in_form<TextBox>(f, "textBoxHome").Text);
						Browser.in_form<TextBox>(f, "textBoxHome").Text = server.url + "/two.html";
						Browser.in_form<TextBox>(f, "textBoxFontsize").Text = "14";
						// A cache size that is not a number; the registry is then expected to hold
						// "1".
						Browser.in_form<TextBox>(f, "textBoxCachesize").Text = "lots";
						Browser.in_form<CheckBox>(f, "checkBoxWrap").Checked = true;
						Browser.in_form<CheckBox>(f, "checkBoxAutoconnect").Checked = true;
						Browser.in_form<Button>(f, "okknap").PerformClick();
					});
					Assert.StartsWith("Unlicensed", licence);
					Assert.StartsWith("IP: ", network);
					Assert.Equal(server.url + "/two.html", Browser.setting("home"));
					Assert.Equal("14", Browser.setting("fontsize"));
					Assert.Equal("1", Browser.setting("cachesize"));
					Assert.Equal("1", Browser.setting("wrap"));

					b.menu(f =>
					{
						Browser.in_form<TextBox>(f, "textBoxHome").Text = "http://elsewhere.example/";
						Browser.in_form<Button>(f, "cancelknap").PerformClick();
					});
					Assert.Equal(server.url + "/two.html", Browser.setting("home"));
					// Cancel leaves both the saved home page and the form's param_start_page as OK
					// set them.
					Assert.Equal(server.url + "/two.html", b.form.param_start_page);

					b.menu(f => Browser.in_form<Button>(f, "homeknap").PerformClick());
					Assert.True(b.wait(() => b.shows("Page two")));
					b.menu(f => Browser.in_form<Button>(f, "refreshknap").PerformClick());
					// Two GETs of /two.html are expected: one from Home and one from Refresh.
					Assert.True(b.wait(() => server.requests.FindAll(r => r.StartsWith("GET /two.html")).Count == 2 && b.shows("Page two")));
				}
				// No settings are given, so the registry keeps what the first browser saved and
				// this browser starts on Page two.
				using (Browser b = new Browser())
				{
					Assert.True(b.wait(() => b.shows("Page two")));
					Assert.Equal(14, b.form.param_fontsize);
					Assert.True(b.form.param_wrap);
					b.menu(f => Browser.in_form<Button>(f, "exitknap").PerformClick());
					Assert.True(b.wait(() => b.closed));
				}
			}
		}

		[Fact]
		public void a_key_that_does_not_match_the_company_is_refused_and_the_demo_dialog_comes_every_third_navigation()
		{
			using (PageServer server = new PageServer())
			{
				for (int jj = 1; jj <= 3; jj++)
					server.pages["/p" + jj + ".html"] = "<html><body>Demo page " + jj + ".</body></html>";
				// The key is not valid for the company Depot, so the browser must run as
				// unlicensed.
				using (Browser b = new Browser("home", "", "company", "Depot", "lickey", "D123456"))
				{
					Assert.False(b.form.license_ok);
					Assert.False(b.on_ui(() => b.form.check_license()));
					for (int jj = 1; jj <= 3; jj++)
					{
						b.go(server.url + "/p" + jj + ".html");
						Assert.True(b.wait(() => b.shows("Demo page " + jj + ".")));
						// The unlicensed message must be absent after the first and second loads
						// and present after the third.
						Assert.Equal(jj == 3, b.messages.Exists(m => m.StartsWith("Unlicensed software.")));
					}
				}
			}
		}
	}
}
