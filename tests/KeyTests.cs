/*
 * Works a page by keyboard alone through xdotool. Down selects the first field, typed text fills
 * it, Tab moves to the checkbox, space ticks it and Return submits the form. Return then follows
 * the only link on the result page. On a long page, Down must first scroll the link below the
 * first screen into view.
 */
using System;
using Xunit;

namespace mbrowser.Tests
{
	public class KeyTests
	{
		[Fact]
		public void keys_select_fields_type_tick_and_submit_then_return_follows_a_link()
		{
			using (PageServer server = new PageServer())
			{
				server.pages["/keys.html"] = "<html><body><a href=\"/linked.html\">Top link</a><br><form action=\"/find\" method=\"GET\">Item <input type=\"text\" name=\"item\" size=\"8\"> <input type=\"checkbox\" name=\"c\" value=\"on\"><input type=\"submit\" value=\"Find\"></form></body></html>";
				server.pages["/find"] = "<html><body>Found <a href=\"/linked.html\">Next link</a></body></html>";
				server.pages["/linked.html"] = "<html><body>Linked page</body></html>";
				server.pages["/long.html"] = "<html><body>" + string.Concat(System.Linq.Enumerable.Repeat("line<br>", 60)) + "<a href=\"/below.html\">Bottom link</a></body></html>";
				server.pages["/below.html"] = "<html><body>Below page</body></html>";
				using (Browser b = new Browser("home", server.url + "/keys.html"))
				{
					Assert.True(b.wait(() => b.shows("Top link")));
					b.xdotool("mousemove 240 300 key Down");
					b.xdotool("type \"a b7\"");
					Assert.StartsWith("a b7", b.items.Find(i => i.is_input).text);
					b.xdotool("key Tab space Return");
					Assert.True(b.wait(() => b.shows("Found")));
					// The space arrives encoded as %20, c=on is the ticked checkbox's value, and
					// the trailing space marks an empty body.
					Assert.True(server.was_asked("GET /find?item=a%20b7&c=on "));

					b.xdotool("key Return");
					Assert.True(b.wait(() => b.shows("Linked page")));

					// the only link lies below the first screen: Down brings it into view, and Return follows it
					b.go(server.url + "/long.html");
					Assert.True(b.wait(() => b.shows("Bottom link")));
					b.xdotool("mousemove 240 300 key Down");
					// An nPosY above 0 shows that Down has scrolled the page.
					Assert.True(b.wait(() => (int)b.field("nPosY") > 0));
					b.xdotool("key Return");
					Assert.True(b.wait(() => b.shows("Below page")));
				}
			}
		}
	}
}
