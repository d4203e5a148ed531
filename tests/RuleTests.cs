/*
 * Drives the browser end to end against a local PageServer. Each test loads the server with pages,
 * files and content types, then starts a Browser with pairs of setting names and values. It waits
 * until the laid-out items show some text, then checks the items, form fields, files on disk or
 * which requests the server received. Input is sent as xdotool commands or by calling form
 * handlers by name, and using blocks dispose every server and browser.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace mbrowser.Tests
{
	public class RuleTests
	{
		/// <summary>
		/// Long enough to need several lines on the narrow screen at font size 14; the test waits
		/// for its last word, over., to know that layout has finished.
		/// </summary>
		const string LONG_TEXT = "<html><body>Words that run on and on across the narrow screen of the handheld until they must be wrapped onto lines of their own, again and again, many times over.</body></html>";

		[Fact]
		public void wrap_on_breaks_text_into_lines_within_the_screen_and_wrap_off_keeps_one_line()
		{
			using (PageServer server = new PageServer())
			{
				server.pages["/long.html"] = LONG_TEXT;
				// One bold run that begins with a space and holds a 200-letter word, far wider
				// than the screen, so the word itself has to be broken.
				server.pages["/word.html"] = "<html><body>Before<b> W" + new string('o', 200) + "rd</b><br>After the word</body></html>";
				foreach (string wrap in new string[] { "1", "0" })
				{
					using (Browser b = new Browser("home", server.url + "/long.html", "wrap", wrap, "fontsize", "14"))
					{
						Assert.True(b.wait(() => b.shows("over.")));
						List<htmldims> words = b.items.FindAll(i => i.text.Trim().Length > 0);
						// Counts lines as the distinct y positions of non-blank items; with wrap
						// off, every item must share one y.
						int lines = words.Select(i => i.ypos).Distinct().Count();
						if (wrap == "1")
						{
							Assert.True(lines > 1);
							// No item may reach past the right edge of the screen.
							Assert.True(words.All(i => i.xpos + i.width <= b.form.screen_width));

							// a run that starts with a space and holds a word wider than the screen
							b.go(server.url + "/word.html");
							Assert.True(b.wait(() => b.shows("After the word")));
							// The long word must be split over at least two items, each holding at
							// least twenty of its o's.
							Assert.True(b.items.FindAll(i => i.text.Contains(new string('o', 20))).Count > 1);
						}
						else
							Assert.Equal(1, lines);
					}
				}
			}
		}

		[Fact]
		public void images_off_fetches_none_big_ones_fit_the_screen_and_the_cache_empties_past_its_size()
		{
			using (PageServer server = new PageServer())
			{
				// A 900 by 150 image, six times as wide as it is tall and wider than the screen.
				server.files["/big.gif"] = PageTests.gif(900, 150, Color.Blue);
				server.types["/big.gif"] = "image/gif";
				server.pages["/big.html"] = "<html><body><img src=\"/big.gif\">Big</body></html>";
				server.pages["/next.html"] = "<html><body>Next</body></html>";
				using (Browser b = new Browser("home", server.url + "/big.html", "images", "0"))
				{
					Assert.True(b.wait(() => b.shows("Big")));
					// Gives the browser time to fetch the image before checking that no request
					// was made.
					System.Threading.Thread.Sleep(500);
					Assert.False(server.was_asked("GET /big.gif"));
					Assert.DoesNotContain(b.items, i => i.isImage);
				}
				using (Browser b = new Browser("home", server.url + "/big.html", "cachesize", "0"))
				{
					Assert.True(b.wait(() => b.items.Exists(i => i.isImage && i.image != null)));
					htmldims big = b.items.Find(i => i.isImage);
					// The image is scaled down to fit the screen width with its shape kept, so a
					// 300-pixel-wide display must be 50 high, the width divided by six.
					Assert.True(big.width <= b.form.screen_width && big.height == big.width / 6);
					// The cached image file is named by the hash of the image URL, under the
					// user's application data folder.
					string cached = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "mbrowser", "images", Form1.GetHashString(server.url + "/big.gif"));
					Assert.True(File.Exists(cached));
					b.go(server.url + "/next.html");
					Assert.True(b.wait(() => b.shows("Next")));
					// With cachesize 0, the cache is emptied once the next page loads, so the file
					// must be gone.
					Assert.False(File.Exists(cached));
				}
			}
		}

		[Fact]
		public void backspace_deletes_in_a_field_and_goes_back_elsewhere_and_arrow_scroll_scrolls()
		{
			using (PageServer server = new PageServer())
			{
				server.pages["/first.html"] = "<html><body>First page</body></html>";
				server.pages["/field.html"] = "<html><body><form action=\"/f\" method=\"GET\"><input type=\"text\" name=\"t\" value=\"abc\" size=\"5\"></form><a href=\"/first.html\">A link</a></body></html>";
				server.pages["/long.html"] = "<html><body>" + string.Concat(Enumerable.Repeat("A line<br>", 100)) + "</body></html>";
				using (Browser b = new Browser("home", server.url + "/first.html"))
				{
					Assert.True(b.wait(() => b.shows("First page")));
					b.go(server.url + "/field.html");
					Assert.True(b.wait(() => b.shows("A link")));
					// BackSpace in the text field deletes its last character, so the field text
					// must begin with ab and a space.
					b.xdotool("mousemove 240 300 key BackSpace");
					Assert.StartsWith("ab ", b.items.Find(i => i.is_input).text);
					// Down moves off the field, so the next BackSpace goes back a page instead of
					// editing text.
					b.xdotool("key Down BackSpace");
					Assert.True(b.wait(() => b.shows("First page")));
					Assert.Equal(server.url + "/first.html", b.url);
				}
				using (Browser b = new Browser("home", server.url + "/long.html", "arrow", "1"))
				{
					Assert.True(b.wait(() => b.shows("A line")));
					b.xdotool("mousemove 240 300 key Down Down");
					// With arrow set to 1, each arrow key moves nPosY by 80: two Downs give 160
					// and one Up returns to 80.
					Assert.Equal(160, (int)b.field("nPosY"));
					b.xdotool("key Up");
					Assert.Equal(80, (int)b.field("nPosY"));
				}
			}
		}

		[Fact]
		public void history_keeps_eight_pages_and_back_at_its_start_reloads_the_oldest()
		{
			using (PageServer server = new PageServer())
			{
				for (int jj = 1; jj <= 10; jj++)
					server.pages["/h" + jj + ".html"] = "<html><body>History page " + jj + ".</body></html>";
				using (Browser b = new Browser("home", ""))
				{
					for (int jj = 1; jj <= 10; jj++)
					{
						b.go(server.url + "/h" + jj + ".html");
						Assert.True(b.wait(() => b.shows("History page " + jj + ".")));
					}
					// Only eight pages, 3 to 10, are kept, so stepping back from page 10 reaches 9
					// down to 3, and the last back, at jj 2, reloads page 3 again.
					for (int jj = 9; jj >= 2; jj--)
					{
						// Invokes the back button's click handler by name instead of sending a
						// key.
						b.call("backknap_click", null, EventArgs.Empty);
						int expected = Math.Max(jj, 3);
						Assert.True(b.wait(() => b.shows("History page " + expected + ".")));
						Assert.Equal(server.url + "/h" + expected + ".html", b.url);
					}
				}
			}
		}

		[Fact]
		public void fast_typing_is_taken_as_a_scan_slow_typing_is_not_and_autotab_moves_to_the_next_field()
		{
			string scans = Path.GetTempFileName();
			using (PageServer server = new PageServer())
			{
				server.pages["/two.html"] = "<html><body><form action=\"/go\" method=\"GET\"><input type=\"text\" name=\"a\" size=\"13\"><input type=\"text\" name=\"b\" size=\"13\"><input type=\"submit\" value=\"Go\"></form></body></html>";
				server.pages["/go"] = "<html><body>Gone</body></html>";
				using (Browser b = new Browser("home", server.url + "/two.html", "autoenter", "1"))
				{
					Assert.True(b.wait(() => b.items.Exists(i => i.is_input)));
					b.xdotool("mousemove 240 300");
					// One xdotool call per digit leaves slow gaps between keys, so the input is
					// not taken as a scan.
					foreach (char c in "1234567")
						b.xdotool("type " + c);
					System.Threading.Thread.Sleep(600);
					// Slow typing must not trigger the autoenter submit.
					Assert.False(server.was_asked("GET /go"));
					b.xdotool("key BackSpace BackSpace BackSpace BackSpace BackSpace BackSpace BackSpace");
					// Ten-millisecond gaps are fast enough to count as a scan, so autoenter
					// submits the form.
					b.xdotool("type --delay 10 5701234567890");
					Assert.True(b.wait(() => b.shows("Gone")));
					Assert.True(server.was_asked("GET /go?a=5701234567890&b= "));
				}
				// Scans are fed through the file named by BARCODE_SCANS, and each appended line is
				// one scan.
				Environment.SetEnvironmentVariable("BARCODE_SCANS", scans);
				try
				{
					using (Browser b = new Browser("home", server.url + "/two.html", "autotab", "1"))
					{
						Assert.True(b.wait(() => b.items.Exists(i => i.is_input)));
						File.AppendAllText(scans, "111\n");
						// The first scan fills the first field, and autotab moves on so the second
						// scan fills the next field.
						Assert.True(b.wait(() => b.items.FindAll(i => i.is_input)[0].text.StartsWith("111")));
						File.AppendAllText(scans, "222\n");
						Assert.True(b.wait(() => b.items.FindAll(i => i.is_input)[1].text.StartsWith("222")));
					}
				}
				finally
				{
					// Cleared and deleted in finally, so later tests start without the scan file.
					Environment.SetEnvironmentVariable("BARCODE_SCANS", null);
					File.Delete(scans);
				}
			}
		}
	}
}
