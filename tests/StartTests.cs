/*
 * Checks that start-up alone loads and lays out the home page, fills the primary screen, shows the
 * menu button and raises no messages.
 */
using System;
using Xunit;

namespace mbrowser.Tests
{
	public class StartTests
	{
		[Fact]
		public void start_loads_and_lays_out_the_home_page_by_itself()
		{
			using (PageServer server = new PageServer())
			{
				server.pages["/home.html"] = "<html><body>Welcome to <b>the depot</b></body></html>";
				using (Browser b = new Browser("home", server.url + "/home.html"))
				{
					Assert.True(b.wait(() => b.shows("Welcome to the depot")));
					// Read on the UI thread, the form's bounds must equal the whole primary
					// screen.
					Assert.Equal(System.Windows.Forms.Screen.PrimaryScreen.Bounds, b.on_ui(() => b.form.Bounds));
					Assert.True(b.visible(b.knap("menuKnap")));
					Assert.Empty(b.messages);
				}
			}
		}
	}
}
