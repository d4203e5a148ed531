/*
 * Checks how pages are laid out and worked. The tests cover the start screen, styles, colours,
 * centring, lists, tables and entities, and links of every form followed by taps. They also cover
 * images fetched, scaled and cached, forms sent by GET and POST, meta refresh and config tags,
 * zoom, drag scrolling and aborting a download with a tap. Pages come from a PageServer, and
 * results are read from the laid-out htmldims items and Form1's fields. The gif helper makes test
 * pictures, and near compares pixels with a tolerance.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using Xunit;

namespace mbrowser.Tests
{
	public class PageTests
	{
		/// <summary>
		/// Encodes a width by height GIF filled with one solid colour, to be served or inlined as a
		/// data URL.
		/// </summary>
		public static byte[] gif(int width, int height, Color color)
		{
			using (Bitmap bmp = new Bitmap(width, height))
			using (Graphics g = Graphics.FromImage(bmp))
			using (MemoryStream ms = new MemoryStream())
			{
				g.Clear(color);
				bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
				return ms.ToArray();
			}
		}

		/// <summary>
		/// True when every channel differs by less than 16. For example, (0,0,255) and (10,5,250)
		/// are near, but (0,0,255) and (0,0,239) are not, being 16 apart in blue.
		/// </summary>
		public static bool near(Color a, Color b)
		{
			return Math.Abs(a.R - b.R) < 16 && Math.Abs(a.G - b.G) < 16 && Math.Abs(a.B - b.B) < 16;
		}

		[Fact]
		public void start_screen_without_a_home_page_says_what_to_do_and_that_it_is_unlicensed()
		{
			using (Browser b = new Browser("home", ""))
			{
				Assert.True(b.wait(() => b.shows("At the top field type an URL")));
				Assert.True(b.shows("and click GO"));
				Assert.True(b.shows("Unlicensed software."));
				Assert.True(b.shows("For demo purposes only."));
			}
		}

		[Fact]
		public void a_page_is_laid_out_with_its_styles_colours_centring_and_entities()
		{
			using (PageServer server = new PageServer())
			{
				// The head's title, style and script and the body's comment must not show. The
				// body mixes bold, italic and colour, three ways of centring, a heading, entities,
				// a list, a table, a paragraph and pre text.
				server.pages["/styled.html"] = "<html><head><title>Secret title</title><style>p { }</style><script>var hidden = 1;</script></head>"
					+ "<body bgcolor=\"#102030\"><!-- a quiet comment --><b>Bold</b> <strong>Strong</strong> <i>Slanted</i> <em>Stressed</em> "
					+ "<font color=\"#ff0000\">Red</font> plain<br><center>Middle</center><div align=center>Divided</div><div style=\"text-align: center\">Styled</div><h1>Head</h1>"
					+ "Entities &amp;&lt;&aring;&#65;&#x42;<ul><li>Item one</li><li>Item two</li></ul><table><tr><td>Row one</td></tr><tr><td>Row two</td></tr></table>"
					+ "<p>Para</p><pre>pre one\npre two</pre></body></html>";
				using (Browser b = new Browser("home", server.url + "/styled.html"))
				{
					Assert.True(b.wait(() => b.shows("Row two")));
					Assert.True(b.item("Bold").font.Bold && b.item("Strong").font.Bold && b.item("Head").font.Bold);
					Assert.True(b.item("Slanted").font.Italic && b.item("Stressed").font.Italic);
					Assert.False(b.item("plain").font.Bold || b.item("plain").font.Italic);
					Assert.Equal(Color.FromArgb(255, 0, 0), b.item("Red").color);
					// bgcolor #102030 must be read as red 0x10, green 0x20 and blue 0x30, and the
					// back button must take the same background.
					Assert.Equal(Color.FromArgb(0x10, 0x20, 0x30), b.form.color_bg);
					Assert.Equal(b.form.color_bg, typeof(ImageButton).GetField("color_bg", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(b.knap("backKnap")));
					// Text centred by center, by align and by a text-align style must each start
					// beyond x = 100.
					Assert.True(b.item("Middle").xpos > 100 && b.item("Divided").xpos > 100 && b.item("Styled").xpos > 100);
					// &amp; &lt; &aring; &#65; &#x42; must decode to &, <, å, A and B in that
					// order.
					Assert.True(b.shows("Entities &<\u00e5AB"));
					Assert.True(b.item("Item two").ypos > b.item("Item one").ypos);
					// List items are laid out with an "o " in front.
					Assert.True(b.shows("o Item one"));
					Assert.True(b.item("Row two").ypos > b.item("Row one").ypos);
					// The newline inside pre must start a new line.
					Assert.True(b.item("pre two").ypos > b.item("pre one").ypos);
					Assert.True(b.item("Bold").ypos < b.item("Middle").ypos);
					// Nothing from the title, the script, the comment or the style rule's braces
					// may appear in the text.
					Assert.False(b.shows("Secret") || b.shows("hidden") || b.shows("quiet") || b.shows("{"));
				}
			}
		}

		[Fact]
		public void tapped_links_are_followed_relative_rooted_host_and_absolute()
		{
			using (PageServer server = new PageServer())
			{
				string host = server.url.Substring(5);
				// Each page links to the next in a different form: relative to /dir/, rooted at /,
				// by host, and absolute.
				server.pages["/dir/a.html"] = "<html><body><a href=\"b.html\">Relative link</a></body></html>";
				server.pages["/dir/b.html"] = "<html><body><a href=\"/c.html\">Rooted link</a></body></html>";
				server.pages["/c.html"] = "<html><body><a href=\"" + host + "/d.html\">Host link</a></body></html>";
				server.pages["/d.html"] = "<html><body><a href=\"" + server.url + "/dir/e.html\">Absolute link</a></body></html>";
				server.pages["/dir/e.html"] = "<html><body>The end</body></html>";
				using (Browser b = new Browser("home", server.url + "/dir/a.html"))
				{
					foreach (string link in new string[] { "Relative link", "Rooted link", "Host link", "Absolute link" })
					{
						Assert.True(b.wait(() => b.shows(link)));
						// Browser.tap first waits for the toolbar to hide, then taps the middle of
						// the link.
						b.tap(b.item(link));
					}
					Assert.True(b.wait(() => b.shows("The end")));
					Assert.Equal(server.url + "/dir/e.html", b.url);
				}
			}
		}

		[Fact]
		public void images_are_fetched_into_the_cache_and_shown_and_failures_show_the_unknown_picture()
		{
			using (PageServer server = new PageServer())
			{
				// A 10 by 10 lime GIF inlined as a base64 data URL, so showing it needs no
				// request.
				string data = Convert.ToBase64String(gif(10, 10, Color.Lime));
				server.files["/blue.gif"] = gif(40, 40, Color.Blue);
				server.types["/blue.gif"] = "image/gif";
				server.files["/tall.gif"] = gif(10, 20, Color.Blue);
				server.types["/tall.gif"] = "image/gif";
				server.pages["/text.gif"] = "not a picture";
				server.types["/text.gif"] = "text/plain";
				// Five images: blue.gif scaled to 30 by 20, the inline one, a 404, a text answer
				// that is no picture, and a 10 by 20 picture given only a height of 40.
				server.pages["/pictures.html"] = "<html><body><img src=\"/blue.gif\" width=\"30\" height=\"20\"><img src=\"data:image/gif;base64," + data + "\">"
					+ "<img src=\"/missing.gif\"><img src=\"/text.gif\"><img src=\"/tall.gif\" height=\"40\"></body></html>";
				using (Browser b = new Browser("home", server.url + "/pictures.html"))
				{
					// Waits until all five have a picture, the two failures included.
					Assert.True(b.wait(() => b.items.FindAll(i => i.isImage && i.image != null).Count == 5));
					System.Collections.Generic.List<htmldims> images = b.items.FindAll(i => i.isImage);
					Assert.Equal(30, images[0].width);
					Assert.Equal(20, images[0].height);
					Assert.True(near(Color.Blue, ((Bitmap)images[0].image).GetPixel(5, 5)));
					Assert.True(near(Color.Lime, ((Bitmap)images[1].image).GetPixel(5, 5)));
					// The 404 and the text answer must both show the light grey picture.
					Assert.True(near(Color.LightGray, ((Bitmap)images[2].image).GetPixel(1, 1)));
					Assert.True(near(Color.LightGray, ((Bitmap)images[3].image).GetPixel(1, 1)));
					// A height of 40 doubles the 10 by 20 picture, and its width keeps the ratio:
					// 10 × 40 / 20 = 20.
					Assert.Equal(20, images[4].width);
					// The cache file is named by Form1.GetHashString of the image's full URL, in
					// mbrowser/images under the application data folder.
					string cached = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "mbrowser", "images", Form1.GetHashString(server.url + "/blue.gif"));
					Assert.Equal(server.files["/blue.gif"], File.ReadAllBytes(cached));
				}
			}
		}

		[Fact]
		public void a_form_sends_its_text_field_and_checkbox_by_get_and_by_post()
		{
			using (PageServer server = new PageServer())
			{
				server.pages["/forms.html"] = "<html><body><form action=\"/send\" method=\"GET\">Query <input type=\"text\" name=\"q\" size=\"6\"> "
					+ "<input type=\"checkbox\" name=\"c\" value=\"yes\"> <input type=\"submit\" value=\"Send by GET\"></form>"
					+ "<form action=\"/send\" method=\"POST\">Note <input type=\"text\" name=\"n\" size=\"6\"> <input type=\"submit\" value=\"Send by POST\"></form></body></html>";
				server.pages["/send"] = "<html><body>Sent</body></html>";
				using (Browser b = new Browser("home", server.url + "/forms.html"))
				{
					Assert.True(b.wait(() => b.shows("Send by GET")));
					// Input items in page order. Index 3 below is the POST form's text field n, so
					// the GET form's three inputs come before it.
					htmldims[] inputs = b.items.FindAll(i => i.is_input).ToArray();
					b.tap(inputs[0]);
					// a&c must arrive as a%26c, so the ampersand does not split the query.
					b.xdotool("type a&c");
					b.tap(inputs[1]);
					b.tap(b.item("Send by GET"));
					Assert.True(b.wait(() => b.shows("Sent")));
					// The checkbox was tapped once, so c is sent with its value attribute, yes.
					Assert.True(server.was_asked("GET /send?q=a%26c&c=yes "));

					b.go(server.url + "/forms.html");
					Assert.True(b.wait(() => b.shows("Send by POST")));
					b.tap(b.items.FindAll(i => i.is_input)[3]);
					b.xdotool("type \"x y=z\"");
					b.tap(b.item("Send by POST"));
					Assert.True(b.wait(() => b.shows("Sent")));
					// POST sends the fields as the body after the path, with the space as %20 and
					// = as %3D.
					Assert.True(server.was_asked("POST /send n=x%20y%3Dz"));
				}
			}
		}

		[Fact]
		public void a_meta_refresh_loads_its_url()
		{
			using (PageServer server = new PageServer())
			{
				// A refresh after 0 seconds to a rooted URL, which must be resolved against the
				// server and shown in the URL box.
				server.pages["/old.html"] = "<html><head><meta http-equiv=\"refresh\" content=\"0; url=/new.html\"></head><body>Old</body></html>";
				server.pages["/new.html"] = "<html><body>New page</body></html>";
				using (Browser b = new Browser("home", server.url + "/old.html"))
				{
					Assert.True(b.wait(() => b.shows("New page")));
					Assert.Equal(server.url + "/new.html", b.url);
				}
			}
		}

		[Fact]
		public void a_config_meta_tag_sets_the_settings_and_saves_them()
		{
			using (PageServer server = new PageServer())
			{
				// The attributes of this meta tag become settings; true and false are stored as
				// "1" and "0".
				server.pages["/setup.html"] = "<html><head><meta name=\"mbrowser_config\" company=\"Depot\" fontsize=\"12\" autotab=\"true\" wrap=\"true\" images=\"false\"></head><body>Set up</body></html>";
				using (Browser b = new Browser("home", server.url + "/setup.html"))
				{
					Assert.True(b.wait(() => b.shows("Set up")));
					Assert.Equal("Depot", Browser.setting("company"));
					Assert.Equal("12", Browser.setting("fontsize"));
					Assert.Equal("1", Browser.setting("autotab"));
					Assert.Equal("1", Browser.setting("wrap"));
					Assert.Equal("0", Browser.setting("images"));
				}
			}
		}

		[Fact]
		public void zoom_slider_lays_the_page_out_again_in_its_font_size()
		{
			using (PageServer server = new PageServer())
			{
				server.pages["/zoom.html"] = "<html><body>Zoomed text</body></html>";
				using (Browser b = new Browser("home", server.url + "/zoom.html"))
				{
					Assert.True(b.wait(() => b.shows("Zoomed text") && b.visible(b.knap("moreKnap"))));
					b.click(b.knap("moreKnap"));
					b.click(b.knap("zoomKnap"));
					System.Windows.Forms.TrackBar slider = b.control<System.Windows.Forms.TrackBar>("trackBar1");
					Assert.True(b.visible(slider));
					// Set on the browser's thread; the page must then be laid out again with the
					// text in a 20-point font.
					b.on_ui(() => slider.Value = 20);
					Assert.True(b.wait(() => b.item("Zoomed text") != null && b.item("Zoomed text").font.Size == 20));
				}
			}
		}

		[Fact]
		public void dragging_scrolls_the_page()
		{
			using (PageServer server = new PageServer())
			{
				server.pages["/long.html"] = "<html><body>" + string.Concat(System.Linq.Enumerable.Repeat("A line<br>", 100)) + "</body></html>";
				using (Browser b = new Browser("home", server.url + "/long.html"))
				{
					Assert.True(b.wait(() => b.shows("A line")));
					// Drags up from y 400 to y 250, which is 150 pixels, and the page must scroll
					// by exactly that, to nPosY 150.
					b.xdotool("mousemove 200 400 mousedown 1 mousemove 200 350 mousemove 200 250 mouseup 1");
					Assert.Equal(150, (int)b.field("nPosY"));
				}
			}
		}

		[Fact]
		public void tapping_the_page_while_it_loads_aborts_the_download()
		{
			using (PageServer server = new PageServer())
			{
				server.pages["/slow.html"] = "<html><body>Slow page</body></html>";
				// Each answer is held for 3 seconds after its request is logged, which leaves time
				// to tap while the page loads.
				server.delay_ms = 3000;
				using (Browser b = new Browser("home", ""))
				{
					b.go(server.url + "/slow.html");
					Assert.True(b.wait(() => server.was_asked("GET /slow.html")));
					b.tap(200, 300);
					Assert.True(b.said("Download has been aborted"));
					// Longer than the 3-second delay, so a late answer would have been shown by
					// now.
					Thread.Sleep(3500);
					Assert.False(b.shows("Slow page"));

					// while the page's body comes: what came is not shown, and no failure follows
					b.go(PageServer.cut_off("<html><body>Cut page", 3000));
					// After 1 second, the headers and the start of the page have come, and the
					// connection stays open for 2 more seconds.
					Thread.Sleep(1000);
					b.tap(200, 300);
					Assert.True(b.wait(() => b.messages.Count == 2));
					Thread.Sleep(3500);
					// Only the two abort messages may appear; the reset that follows the abort
					// must raise no "Cannot load" message.
					Assert.Equal(new[] { "Download has been aborted", "Download has been aborted" }, b.messages.ToArray());
					Assert.False(b.shows("Cut page"));
				}
			}
		}
	}
}
