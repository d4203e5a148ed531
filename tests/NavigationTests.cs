/*
 * Tests loading by URL. It covers Go with a useless URL or one without a scheme, Enter in the URL
 * box, failing loads (a 404, a URL that makes no request, an answer cut midway), a forced offline
 * state and the back button. Results are read from the page text, the URL box and the messages the
 * Browser driver collects as it closes message boxes.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace mbrowser.Tests
{
	public class NavigationTests
	{
		[Fact]
		public void go_loads_a_typed_url_and_refuses_what_it_cannot_load()
		{
			using (PageServer server = new PageServer())
			{
				server.pages["/p.html"] = "<html><body>Typed page</body></html>";
				server.pages["/q.html"] = "<html><body>Entered page</body></html>";
				using (Browser b = new Browser("home", ""))
				{
					b.go("x");
					Assert.Equal("First type an URL at the top field", b.messages[0]);

					b.go(server.url.Substring(7) + "/p.html");
					Assert.True(b.wait(() => b.shows("Typed page")));
					Assert.Equal(server.url + "/p.html", b.url);

					b.on_ui(() => b.control<TextBox>("textBoxURL").Text = server.url + "/q.html");
					// Calls the URL box's key handler directly with a carriage return, as pressing
					// Enter there would.
					b.call("textBoxURL_KeyPress", null, new KeyPressEventArgs('\r'));
					Assert.True(b.wait(() => b.shows("Entered page")));

					b.go(server.url + "/missing.html");
					Assert.True(b.said("Cannot load the Web page."));

					// a URL that makes no request, and an answer cut off midway, fail as well, and Go works after them
					b.go("127.0.0.1:99999/p.html");
					Assert.True(b.wait(() => b.messages.FindAll(m => m == "Cannot load the Web page.").Count == 2));
					// cut_off announces 5000 bytes, sends only the start of a page and resets the
					// connection after 500 ms, so the answer ends short and counts as the third
					// failure.
					b.go(PageServer.cut_off("<html><body>Cut page", 500));
					Assert.True(b.wait(() => b.messages.FindAll(m => m == "Cannot load the Web page.").Count == 3));
					Assert.False(b.shows("Cut page"));
					b.go(server.url + "/p.html");
					Assert.True(b.wait(() => b.shows("Typed page")));
				}
			}
		}

		[Fact]
		public void go_without_a_network_says_so()
		{
			using (Browser b = new Browser("home", "", "autoconnect", "0"))
			{
				b.on_ui(() =>
				{
					// Both flags and the go call run in one Invoke, so go sees the network as
					// offline and its connection attempt as already failed.
					typeof(Form1).GetField("network_online", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(b.form, false);
					typeof(Form1).GetField("network_online_failed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(b.form, true);
					b.go("127.0.0.1/p.html");
				});
				// Exactly one message is expected, with no load failure after it.
				Assert.Equal(new[] { "No active network" }, b.messages.ToArray());
			}
		}

		[Fact]
		public void back_button_returns_to_the_previous_page()
		{
			using (PageServer server = new PageServer())
			{
				server.pages["/a.html"] = "<html><body>First page</body></html>";
				server.pages["/b.html"] = "<html><body>Second page</body></html>";
				using (Browser b = new Browser("home", server.url + "/a.html"))
				{
					Assert.True(b.wait(() => b.shows("First page")));
					b.go(server.url + "/b.html");
					Assert.True(b.wait(() => b.shows("Second page")));
					b.click(b.knap("backKnap"));
					Assert.True(b.wait(() => b.shows("First page")));
					Assert.Equal(server.url + "/a.html", b.url);
				}
			}
		}
	}
}
