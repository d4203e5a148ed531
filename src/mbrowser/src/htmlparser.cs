/*
 * Turns an HTML file, or a built-in start page when the path is null, into a flat ArrayList of
 * htmldims layout items for the owning Form1 to draw; each item carries position, size, font,
 * color, text and link, form or image data. build_tree walks the text one character at a time:
 * tags flip style and state flags, while entities and plain characters build up in a
 * StringBuilder. When a tag, a line-break request or a line overflow occurs, the buffered text is
 * committed to the current item and a new item is started. Line layout state lives in fields
 * (ypos, maxHeight, currentLine, fontheight), so juster_y_position and juster_items_to_center can
 * shift items already placed on the current line. Some META tags write settings back to the form,
 * and a non-UTF-8 charset makes build_tree re-read the file with another encoding.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace mbrowser
{
	public class htmlparser
	{
		/// <summary>
		/// When true, image items whose source name ends in "png" (any case) get image_transparent
		/// set; every other image gets false.
		/// </summary>
		private bool param_transparent_images = true;
		private const bool JANLOG = false;

		/// <summary>
		/// The layout list that build_tree fills and returns; it is replaced at each call, and the
		/// juster_ helpers scan it by lineNum.
		/// </summary>
		private ArrayList items;

		/// <summary>
		/// Owning form: it supplies screen size, font size, the drawing context, image loading and
		/// the shared hyperlinkId counter, and it receives fontheight and settings read from META
		/// tags.
		/// </summary>
		private Form1 mother;
		/// <summary>
		/// Height of the tallest item on the current line so far; it is reset to 0 at each line
		/// break, so the first item of the next line pushes ypos down by its full height.
		/// </summary>
		private int maxHeight;
		/// <summary>
		/// Incremented at each &lt;/FORM&gt; and stamped on every input item, so the inputs of one
		/// form share an id.
		/// </summary>
		private int form_id;
		/// <summary>
		/// Vertical pen position given to new items; only juster_y_position and the image path move
		/// it down.
		/// </summary>
		private int ypos;
		private String  global_charset; //I was lazy, so I ignore quite a lot of charsets. If you find that your language is not displayed correctly, please change this part of the code to fit your needs.
		/// <summary>
		/// Height of the last measured string, from GetCharSize, which adds 1; it serves as the
		/// line height for text items.
		/// </summary>
		private int fontheight = 1;
		/// <summary>
		/// Index of the line being filled; items record it as lineNum so whole lines can be shifted
		/// later.
		/// </summary>
		private int currentLine;
		private const bool JANLOG2 = false;
		private FontFamily my_fonttype = FontFamily.GenericSansSerif;
		private FontFamily my_fonttype_mono = FontFamily.GenericMonospace; 
		private static StringFormat measure_format = new StringFormat(StringFormatFlags.MeasureTrailingSpaces); // trailing spaces count, as on the handheld

		public htmlparser(Form1 m)
		{
			mother = m;
		}

		/// <summary>
		/// Measures s with the form's drawing context and, as a side effect, stores the measured
		/// height in fontheight on both this parser and the form. An empty string returns 0 without
		/// measuring, so fontheight keeps its old value.
		/// </summary>
		private int get_string_width(Font f, string s)
		{
			if (s.Length == 0) return 0;
			Point p = GetCharSize(f, mother.clientDC, s);
			int i = p.X;
			fontheight = p.Y;
			mother.fontheight = fontheight;
			return i;
		}

		/// <summary>
		/// Width is truncated and the height gets 1 added before truncation; a 13.6 px high string
		/// gives a height of 14.
		/// </summary>
		public Point GetCharSize(Font myfont, Graphics CurGraphics, string t)
		{
			SizeF szf = CurGraphics.MeasureString(t, myfont, int.MaxValue, measure_format);
			Point p = new Point((int)szf.Width, (int)(1 + szf.Height));
			return p;
		}

		/// <summary>
		/// Case-insensitive presence test limited to text[index..tagend); it matches anywhere in
		/// the tag, including inside attribute values.
		/// </summary>
		private bool tag_contains(String element, String text, int index, int tagend)
		{
			if (index >= tagend) return false;
			int j = text.IndexOf(element, index, tagend - index, StringComparison.CurrentCultureIgnoreCase);
			if (j == -1) return false;
			return true;
		}

		/// <summary>
		/// Finds element (which includes the '=') within the tag and reads its value. A value
		/// quoted with ' or " runs to the matching quote; an unquoted value stops at a space or any
		/// quote. A missing attribute gives "", so the result is never null. With `&lt;a
		/// href="x.htm"&gt;` and "HREF=", the value is x.htm. With `content="5; url=next.htm"` and
		/// "url=", the value stops at the closing quote and is next.htm.
		/// </summary>
		private String get_html_attibute(string element, string text, int index, int tagend)
		{
			if (index >= tagend) return "";
			int j = text.IndexOf(element, index, tagend - index, StringComparison.CurrentCultureIgnoreCase);
			if (j == -1) return "";

			j += element.Length;
			char separator = ' ';
			// A quote is taken as the opening delimiter only when at least one more character lies
			// before tagend.
			if (j + 1 < tagend)
			{
				if (text[j] == '"' || text[j] == '\'')
					separator = text[j++];
			}
			String s = "";
			while (j < tagend)
			{
				if (text[j] == separator || (separator == ' ' && (text[j] == '\'' || text[j] == '"'))) break;
				s += text[j];
				j++;
			}
			return s;
		}

		/// <summary>
		/// Grows the current line when currentItem is taller than anything on it so far. ypos moves
		/// down by the difference and every item already on currentLine moves down with it, so the
		/// items on the line stay aligned. Example: maxHeight 14 and a 40 px image give delta 26,
		/// so all of the line's items drop 26 px and maxHeight becomes 40.
		/// </summary>
		private void juster_y_position(htmldims currentItem)
		{
			int delta = currentItem.height - maxHeight;
			if (delta > 0)
			{
				ypos += delta;
				/* Juster lige alle elementer på den aktuelle linie */
				for (int i = 0; i < items.Count; i++)
				{
					htmldims f = (htmldims)(items[i]);
					if (f.lineNum == currentLine)
					{
						f.ypos += delta;
					}
				}
				maxHeight = currentItem.height;
				currentItem.ypos = ypos;
			}
		}

		/// <summary>
		/// Shifts every item on the given line right by half the unused width. Example: a 240 px
		/// line whose items end at 140 px moves them 50 px. A line wider than lineWidth gives a
		/// negative delta and shifts the items left.
		/// </summary>
		private void juster_items_to_center(int itemTotalWidth, int lineWidth, int currentLine)
		{
			int delta = (lineWidth - itemTotalWidth) / 2;
			for (int i = 0; i < items.Count; i++)
			{
				htmldims f = (htmldims)(items[i]);
				if (f.lineNum == currentLine)
				{
					f.xpos += delta;
				}
			}
		}

		/// <summary>
		/// Returns the index just past the match, so callers can jump over a closing marker, or -1
		/// when it is not found. "--&gt;" found at 50 returns 53.
		/// </summary>
		private int searchfor(String findit, String text, int idx, int maxidx)
		{
			int j = text.IndexOf(findit, idx, maxidx - idx, StringComparison.CurrentCultureIgnoreCase);
			if (j != -1)
				return (j + findit.Length);
			return (j);
		}


		/// <summary>
		/// Only "true" (any case) gives true; every other value, empty included, gives false.
		/// </summary>
		private bool get_true_false(string t)
		{
			if (t.Equals("true", StringComparison.CurrentCultureIgnoreCase))
				return true;
			return false;
		}

		/// <summary>
		/// fs is a file path read with StreamReader. The method returns null if reading fails.
		/// refresh_url receives the url= value of a META refresh tag, or stays null.
		/// </summary>
		public ArrayList build_tree(string fs, out String refresh_url)
		{
			String text;
			refresh_url = null;
			// Right edge used for all wrapping decisions.
			int screen_xpos = mother.screen_width;

			if (fs == null)
			{
				// With no file, this fixed start page is laid out by the same parser. The
				// job-active check below is skipped for it, so it always lays out in full.
				text = (".<br><center><br>At the top field type an URL<br>and click GO<br><br>Use menu icon in the lower right <br>corner, to configure the browser.<br><br><h1>Mocha mBrowser</h1>");
				if (mother.license_ok) text += ("</center>");
				else text += ("<p>Unlicensed software.</p>For demo purposes only.</center>");
			}
			else
			{
				try
				{
					Encoding enc = Encoding.UTF8;

					// Once a META charset has been recorded, reads use the system default ANSI
					// code page instead of UTF-8.
					if (global_charset != null)
					{
						enc = Encoding.Default;
					}

					using (StreamReader sr = new StreamReader(fs, enc))
					{
						text = sr.ReadToEnd();
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("The process failed: {0}", e.ToString());
					return null;
				}
			}

			// A fresh list for every call; a seed text item is placed at the current ypos and
			// line.
			items = new ArrayList();

			String link = null;
			String image_file = null;

			// Left margin of 2 px; ystart is added to ypos at each line break and is 0 here.
			int xstart = 2;
			int xpos = xstart;
			int ystart = 0;
			htmldims currentItem;
			// Pending input kind; 0 means no INPUT waits to be laid out. FORM resets it and each
			// laid-out input clears it.
			int input_type = htmldims.FORM_INPUT_TYPE.INPUT_TYPE_TEXT;
			int input_size = 1;
			String input_name = "";
			String input_value = "";

			String form_action = "";
			String form_method = "";

			bool is_checked = false;
			bool is_form = false;

			int img_width = 0;
			int img_height = 0;
			bool is_img = false;

			bool is_bold = false;
			bool is_italic = false;
			bool is_center = false;
			// Closing a center or div block only sets this flag; centering is turned off after the
			// next line break, so the closing line is still centered.
			bool is_center_end = false;
			// Nesting count of DIVs, so only the outermost open and close break the line.
			int is_center_depth = 0;
			bool is_hyperlink = false;
			bool is_preformatted = false;
			// Request to end the line once the buffered text has been committed.
			bool is_X_newline = false;
			bool is_li = false;
			// Set at every '<', so each tag commits the buffered text into its own item before
			// style changes reach the next item.
			bool is_newline_before_P = false;
			// Set when a skip case has already moved j past a closing marker, so j is not reset to
			// tagend+1.
			bool is_content_skipped = false;
			// Set by <tr>; at the next explicit line break, ypos gets an extra half line of space.
			bool is_align_center = false;

			FontStyle lastFontStyle = FontStyle.Regular;
			FontStyle currentFontstyle = FontStyle.Regular;
			Font currentFont = new Font(my_fonttype, mother.param_fontsize, currentFontstyle);
			Font currentFont_mono = new Font(my_fonttype_mono, mother.param_fontsize, FontStyle.Regular);

			Color currentColor = Color.Black;
			Color oldcolor = currentColor;

			items.Add(new htmldims(xpos, ypos, 0, fontheight, currentFont, currentLine));
			currentItem = ((htmldims)(items[items.Count - 1]));

			int j = 0;
			bool lastWasSpace = false;
			StringBuilder currentText = new StringBuilder();

			while (j < text.Length)
			{
				char s = text[j++];

				// While a file is loading, each character checks whether the form still wants the
				// job and, if not, returns the items built so far.
				if (fs != null && mother.is_job_active() == false)
					return items;

				// Only an IMG tag handled in this same iteration can set this, and the image
				// layout below runs right after it.
				is_img = false;

				if (s == '<')
				{
					is_newline_before_P = true;

					// When no '>' follows, the '<' is dropped and the characters after it are read
					// as text.
					int tagend = text.IndexOf('>', j);

					if (tagend > 0)
					{
						bool tagEndMark = false;
						if (text[j] == '/')
						{
							j++;
							tagEndMark = true;
						}
						// The tag name ends at the first space or at '>', whichever comes first:
						// "<a href=x>" gives "a".
						int space = text.IndexOf(' ', j);
						int cmpStopperAt = 0;
						if (space >= 0)
						{
							cmpStopperAt = (space < tagend ? space : tagend);
						}
						else
						{
							cmpStopperAt = tagend;
						}
						String cmp = text.Substring(j, cmpStopperAt - j);
						Int32 tagId;
						String cmpup;
						cmpup = cmp.ToUpper();


						// Any name starting with "!--" counts as a comment, so "<!--note" with no
						// space is still recognized.
						if (cmpup != null && cmpup.StartsWith("!--"))
						{
							cmpup = "!--";
						}

						tagId = myhtmltags.Lookup(cmpup);

						// The switch has no default branch; an unmatched tag changes no state but
						// still commits the buffered text.
						switch (tagId)
						{
							case myhtmltags.HTML_TITLE://<TITLE>
								// The search for the closing tag runs to the end of the document;
								// if none is found, j goes to tagend+1 and the contents are laid
								// out as text.
								int titleEnd = searchfor("</TITLE>", text, j, text.Length);
								if (titleEnd != -1)
								{
									j = titleEnd;
									is_content_skipped = true;
								}
								break;
							case myhtmltags.HTML_STYLE://<STYLE>
								int styleEnd = searchfor("</STYLE>", text, j, text.Length);
								if (styleEnd != -1)
								{
									j = styleEnd;
									is_content_skipped = true;
								}
								break;
							case myhtmltags.HTML_SCRIPT:
								int scriptEnd = searchfor("</SCRIPT>", text, j, text.Length);
								if (scriptEnd != -1)
								{
									j = scriptEnd;
									is_content_skipped = true;
								}
								break;
							// Opening a form resets input_size and input_type to 0 and reads
							// action and method. Closing one increments form_id, so the next
							// form's inputs get a new id.
							case myhtmltags.HTML_FORM://<FORM>
								is_X_newline = true;
								if (tagEndMark == true)
								{
									form_id++;
									is_form = false;
								}
								else
								{
									is_X_newline = true;
									is_form = true;
									input_size = 0;
									input_type = 0;
									form_action = get_html_attibute("ACTION=", text, j, tagend);
									form_method = get_html_attibute("METHOD=", text, j, tagend);
								}
								break;
							// Inputs are laid out only while is_form is true. Types other than
							// submit, text and checkbox leave input_type as it stands, which is 0
							// after a FORM opens or after an input has been laid out, so no item
							// is made for them.
							case myhtmltags.HTML_INPUT:
								input_name = get_html_attibute("NAME=", text, j, tagend);
								String input_size_string = get_html_attibute("SIZE=", text, j, tagend);
								if (input_size_string != null && input_size_string.Length > 0)
								{
									try
									{
										// A SIZE that fails to parse keeps the previous
										// input_size.
										input_size = Convert.ToInt32(input_size_string, 10);
									}
									catch (Exception)
									{

									}
								}
								String type = get_html_attibute("TYPE=", text, j, tagend);
								if (type != null)
								{
									if (type.Equals("submit", StringComparison.CurrentCultureIgnoreCase))
									{
										input_type = htmldims.FORM_INPUT_TYPE.INPUT_TYPE_BUTTON;
									}
								}
								if (type != null)
								{
									if (type.Equals("text", StringComparison.CurrentCultureIgnoreCase))
									{
										input_type = htmldims.FORM_INPUT_TYPE.INPUT_TYPE_TEXT;
									}
								}
								if (type != null)
								{
									if (type.Equals("checkbox", StringComparison.CurrentCultureIgnoreCase))
									{
										input_type = htmldims.FORM_INPUT_TYPE.INPUT_TYPE_CHECKBOX;
										// "checked" is found anywhere in the tag text.
										is_checked = tag_contains("checked", text, j, tagend);
									}
								}
								input_value = get_html_attibute("VALUE=", text, j, tagend);
								// Each input gets its own hyperlinkId, which is stored on the item
								// when it is laid out.
								mother.hyperlinkId++;
								break;
							case myhtmltags.HTML_META://<META ...> - refresh, charset and browser configuration
								String relValue = get_html_attibute("HTTP-EQUIV=", text, j, tagend);
								if (relValue != null && relValue.Equals("refresh", StringComparison.CurrentCultureIgnoreCase))
								{
									// When http-equiv is refresh but the tag has no url=,
									// refresh_url becomes an empty string.
									String s2 = get_html_attibute("url=", text, j, tagend);

									if (s2 != null)
									{
										refresh_url = s2;
									}
								}
								// This check passes for every META tag. The first charset other
								// than UTF-8/UTF8 is recorded, and the whole file is parsed again
								// with the default encoding; that second pass's result is returned
								// and this pass's items are dropped. The second pass does not
								// recurse again, because global_charset is already set.
								if (relValue != null)
								{
									relValue = get_html_attibute("charset=", text, j, tagend);
									if (relValue != null && relValue.Length > 0 && global_charset == null)
									{
										if (!relValue.Equals("UTF-8", StringComparison.CurrentCultureIgnoreCase) && !relValue.Equals("UTF8", StringComparison.CurrentCultureIgnoreCase))
										{
											global_charset = relValue;
											return build_tree(fs, out refresh_url);
										}
									}
								}
								// A META tag named mbrowser_config copies its attributes into the
								// form's settings. Attributes that are absent leave a setting
								// unchanged, except fontsize, which falls back to 10 when missing
								// or unparsable. Afterwards saveconfig_flag is raised.
								relValue = get_html_attibute("name=", text, j, tagend);
								if (relValue != null && relValue.Equals("mbrowser_config", StringComparison.CurrentCultureIgnoreCase))
								{
									relValue = get_html_attibute("company=", text, j, tagend);
									if (relValue != null && relValue.Length > 0)
									{
										mother.param_company = relValue;
									}
									relValue = get_html_attibute("licensekey=", text, j, tagend);
									if (relValue != null && relValue.Length > 0)
									{
										mother.param_lickey = relValue;
									}
									relValue = get_html_attibute("fontsize=", text, j, tagend);
									if (relValue != null && relValue.Length > 0)
									{
										try
										{
											mother.param_fontsize = Convert.ToInt32(relValue, 10);
										}
										catch (Exception)
										{
											mother.param_fontsize = 10;
										}
									}
									else
									{
										mother.param_fontsize = 10;
									}
									relValue = get_html_attibute("autoconnect=", text, j, tagend);
									if (relValue != null && relValue.Length > 0)
									{
										mother.param_auto_connect = get_true_false(relValue);
									}
									relValue = get_html_attibute("autoenter=", text, j, tagend);
									if (relValue != null && relValue.Length > 0)
									{
										mother.param_auto_enter = get_true_false(relValue);
									}
									relValue = get_html_attibute("autotab=", text, j, tagend);
									if (relValue != null && relValue.Length > 0)
									{
										mother.param_auto_tab = get_true_false(relValue);
									}
									relValue = get_html_attibute("xclick=", text, j, tagend);
									if (relValue != null && relValue.Length > 0)
									{
										mother.param_x_background = get_true_false(relValue);
									}
									relValue = get_html_attibute("keyboard=", text, j, tagend);
									if (relValue != null && relValue.Length > 0)
									{
										mother.param_always_keyboard_icon = get_true_false(relValue);
									}
									relValue = get_html_attibute("images=", text, j, tagend);
									if (relValue != null && relValue.Length > 0)
									{
										mother.param_show_images = get_true_false(relValue);
									}
									relValue = get_html_attibute("arrowscroll=", text, j, tagend);
									if (relValue != null && relValue.Length > 0)
									{
										mother.param_arrow_scroll = get_true_false(relValue);
									}
									relValue = get_html_attibute("scroll=", text, j, tagend);
									if (relValue != null && relValue.Length > 0)
									{
										mother.param_allow_scroll = get_true_false(relValue);  
									}
									relValue = get_html_attibute("wrap=", text, j, tagend);
									if (relValue != null && relValue.Length > 0)
									{
										mother.param_wrap = get_true_false(relValue);
									}
									mother.saveconfig_flag = true;
								}
								break;
							case myhtmltags.HTML_COMMENT://<!-- some comments --> 
								int commentEnd = searchfor("-->", text, j, text.Length);
								if (commentEnd != -1)
								{
									j = commentEnd;
									is_content_skipped = true;
								}
								break;
							// Headings only toggle bold and break the line; the font size stays
							// the same.
							case myhtmltags.HTML_H1://<h1>
							case myhtmltags.HTML_H2://<h2>
							case myhtmltags.HTML_H3://<h3>
								is_X_newline = true;
								if (tagEndMark == true)
								{
									is_bold = false;
								}
								else
								{
									is_bold = true;
								}
								break;
							case myhtmltags.HTML_OPTION://<option>
								is_X_newline = true;
								break;
							case myhtmltags.HTML_BR://<br>
								is_X_newline = true;
								break;
							// An opening <p> only commits text through is_newline_before_P; only
							// </p> ends the line.
							case myhtmltags.HTML_P://<p>
								if (tagEndMark == true)
								{
									is_X_newline = true;
								}
								break;
							// A second <li> without a closing tag still breaks the line. The "o "
							// prefix is added when the item is committed.
							case myhtmltags.HTML_LI://<li>
								if (is_li == true)
								{
									is_X_newline = true;
								}
								if (tagEndMark == true)
								{
									is_X_newline = true;
								}
								else
								{
									is_li = true;
								}
								break;
							case myhtmltags.HTML_TR://<tr> (table row)
								is_X_newline = true;
								is_align_center = true;
								break;
							case myhtmltags.HTML_B://<b>
							case myhtmltags.HTML_STRONG://<strong>
								if (tagEndMark == true)
								{
									is_bold = false;
								}
								else
								{
									is_bold = true;
								}
								break;
							// Each opening <a> increments hyperlinkId, so all items of one link
							// share an id. The href stays in link until the next <a>.
							case myhtmltags.HTML_A://<A HREF=...> link </A>
								if (tagEndMark == true)
								{
									is_hyperlink = false;
								}
								else
								{
									is_hyperlink = true;
									mother.hyperlinkId++;
									link = get_html_attibute("HREF=", text, j, tagend);
								}
								break;
							case myhtmltags.HTML_PREFORMATTED://<pre>
								if (tagEndMark == true)
								{
									is_preformatted = false;
								}
								else
								{
									is_preformatted = true;
								}
								break;
							case myhtmltags.HTML_CENTER://<center>
								is_X_newline = true;
								if (tagEndMark == true)
								{
									is_center_end = true;
								}
								else
								{
									is_center = true;
								}
								break;
							// Only the outermost <div> and </div> break the line. ALIGN or style
							// containing CENTER turns centering on, and every </div> ends it at
							// the next break.
							case myhtmltags.HTML_DIV://<div>
								if (tagEndMark == true)
								{
									is_center_end = true;
									is_center_depth--;
									if (is_center_depth <= 0)
									{
										is_X_newline = true;
										is_center_depth = 0;
									}
								}
								else
								{
									if (is_center_depth == 0)
									{
										is_X_newline = true;
									}
									is_center_depth++;

									String align = get_html_attibute("ALIGN=", text, j, tagend);
									if (align != null && align.IndexOf("CENTER", StringComparison.CurrentCultureIgnoreCase) != -1)
									{
										is_center = true;
									}
									align = get_html_attibute("style=", text, j, tagend);
									if (align != null && align.IndexOf("CENTER", StringComparison.CurrentCultureIgnoreCase) != -1)
									{
										is_center = true;
									}
								}
								break;
							case myhtmltags.HTML_BODY://<BODY BGCOLOR=#000000>
								if (tagEndMark == false)
								{

									String bgcolor = get_html_attibute("BGCOLOR=", text, j, tagend);
									// Only the exact form "#rrggbb" is accepted: "#1A2B3C" gives
									// 26, 43, 60. Bad hex digits are ignored.
									if (bgcolor != null && bgcolor.Length == 7 && bgcolor[0] == '#')
									{
										try
										{
											int r = Convert.ToInt32(bgcolor.Substring(1, 2), 16);
											int g = Convert.ToInt32(bgcolor.Substring(3, 2), 16);
											int b = Convert.ToInt32(bgcolor.Substring(5, 2), 16);
											oldcolor = currentColor;
											mother.color_bg = Color.FromArgb(r, g, b);
											mother.update_knap_colors();
										}
										catch (Exception)
										{

										}

									}
								}
								break;
							// Only one earlier color is remembered, so nested FONT tags restore
							// just one level.
							case myhtmltags.HTML_FONT://<FONT COLOR="#FFFF33">, </FONT> restores the previous color
								if (tagEndMark == true)
								{
									currentColor = oldcolor;
								}
								else
								{

									String color = get_html_attibute("COLOR=", text, j, tagend);
									if (color != null && color.Length == 7 && color[0] == '#')
									{
										try
										{
											int r = Convert.ToInt32(color.Substring(1, 2), 16);
											int g = Convert.ToInt32(color.Substring(3, 2), 16);
											int b = Convert.ToInt32(color.Substring(5, 2), 16);
											oldcolor = currentColor;
											currentColor = Color.FromArgb(r, g, b);
										}
										catch (Exception)
										{

										}

									}
								}
								break;
							case myhtmltags.HTML_IMG://<IMG SRC=...>
								// Images are skipped when disabled or after an abort. A
								// data-original value longer than one character replaces src.
								// Width or height values containing '%' are left at 0.
								if (mother.param_show_images && !mother.abort_flag)
								{
									img_width = 0;
									img_height = 0;
									image_file = get_html_attibute("SRC=", text, j, tagend);
									if (image_file != null && image_file.Length != 0)
									{
										String image_file_2 = get_html_attibute("data-original=", text, j, tagend); //<img src="dummy.gif" data-original="image.gif">
										if (image_file_2 != null && image_file_2.Length > 1)
										{
											image_file = image_file_2;
										}
										String s_img_width = get_html_attibute("width=", text, j, tagend);
										String s_img_height = get_html_attibute("height=", text, j, tagend);
										is_img = true;
										if (s_img_width != null && s_img_width.Length > 0 && s_img_width.IndexOf('%') == -1)
										{
											try
											{
												img_width = Convert.ToInt32(s_img_width, 10);
											}
											catch (Exception)
											{
											}
										}
										if (s_img_height != null && s_img_height.Length > 0 && s_img_height.IndexOf('%') == -1)
										{
											try
											{
												img_height = Convert.ToInt32(s_img_height, 10);
											}
											catch (Exception)
											{
											}
										}

										int maksBreddde = mother.screen_width;
										int maksHoejde  = mother.screen_height;
										// When both sizes are given, they are scaled to fit the
										// screen and keep their ratio. Example: 480x360 on a 240
										// px wide screen gives quotient 1.333 and a size of
										// 240x180, then the height is checked the same way. In the
										// other branches, a given size is only clamped to the
										// screen.
										if (img_width != 0 || (img_height != 0 && mother.param_limit_images))
										{
											if (img_width != 0 && img_height != 0)
											{
												double quotient = (double)img_width / img_height;
												if (img_width > maksBreddde)
												{
													img_width = maksBreddde;
													img_height = (int)(img_width / quotient);
												}
												if (img_height > maksHoejde)
												{
													quotient = (double)img_width / img_height;
													img_height = maksHoejde;
													img_width = (int)(img_height * quotient);
												}
											}
										}
										else
										{
											if (img_width != 0 && img_width > maksBreddde)
											{
												img_width = maksBreddde;
											}
											if (img_height != 0 && img_height > maksHoejde)
											{
												img_height = maksHoejde;
											}
										}
									}
								}
								break;
							case myhtmltags.HTML_I://<i>
							case myhtmltags.HTML_EM://<em>
								if (tagEndMark == true)
								{
									is_italic = false;
								}
								else
								{
									is_italic = true;
								}
								break;
						}

						if (is_bold == true && is_italic == true)
							currentFontstyle = FontStyle.Bold | FontStyle.Italic;
						else if (is_bold == true)
							currentFontstyle = FontStyle.Bold;
						else if (is_italic == true)
							currentFontstyle = FontStyle.Italic;
						else
							currentFontstyle = FontStyle.Regular;

						if (currentFontstyle != lastFontStyle)
						{
							currentFont = new Font(my_fonttype, mother.param_fontsize, currentFontstyle);
							lastFontStyle = currentFontstyle;
						}
						if (!is_content_skipped)
						{
							j = tagend + 1;
						}
                        
						is_content_skipped = false;
					}
				}
				else if (s == '&')
				{
					int specialend = text.IndexOf(';', j, Math.Min(9, text.Length - j));
					if (specialend > 0)
					{
						String s2 = text.Substring(j, specialend - j);
						char c = HtmlEntities.Lookup(s2);
						if (c != 0)
						{
							currentText.Append(c);
						}
						else
						{
							if (s2.StartsWith("#X") || s2.StartsWith("#x"))//Hexadecimal representation of character
							{
								try
								{
									char x = (char)Convert.ToInt32(s2.Substring(2), 16);
									currentText.Append(x);
								}
								catch (Exception)
								{

								}
							}
							else if (s2.StartsWith("#"))//Decimal representation of character
							{
								try
								{
									char x = (char)Convert.ToInt32(s2.Substring(1), 10);
									currentText.Append(x);
								}
								catch (Exception)
								{

								}

							}
							else
							{
								currentText.Append('&'); // no entity: the text after '&' is read as it stands
								specialend = j - 1;
							}
						}
						lastWasSpace = false;
						j = specialend + 1;
					}
					else
					{
						currentText.Append("&");
						lastWasSpace = false;
					}
				}
				else
				{
					if (is_preformatted == false && (s == ' ' || s == '\r' || s == '\n' || s == '\t'))
					{
						if (!lastWasSpace)
						{
							currentText.Append(' ');
							lastWasSpace = true;
						}
					}
					else if (is_preformatted == true && s == '\n')
					{
						is_X_newline = true;
					}
					else
					{
						currentText.Append(s);
						lastWasSpace = false;
					}
				}

				// An image ends the text run: the buffered text is committed and measured, and a
				// new item starting after it holds the image, with its width and height taken from
				// the picture.
				if (is_img == true)
				{
					currentItem.text = currentText.ToString();
					currentText.Length = 0;
					currentItem.width = get_string_width(currentFont, currentItem.text);
					xpos += currentItem.width;
					currentItem = new htmldims(xpos, ypos, 0, fontheight, currentFont, currentLine);
					currentItem.color = currentColor;
					currentItem.image = mother.get_image_file_from_web(image_file);
					if (param_transparent_images == true
							&& image_file != null && image_file.EndsWith("png",StringComparison.CurrentCultureIgnoreCase))
					{
						currentItem.image_transparent = true;
					}
					else
						currentItem.image_transparent = false;
					if (currentItem.image != null)
					{
						currentItem.width = currentItem.image.Size.Width;
						currentItem.height = currentItem.image.Size.Height;
						// Both given sizes override the natural size. With only one given, the
						// other is scaled from the natural ratio: a natural 200x100 picture with
						// height 50 gets width 100.
						if (img_width > 0 && img_height > 0)
						{
							currentItem.width = img_width;
							currentItem.height = img_height;
						}
						else
						{
							if (img_width == 0 && img_height > 0)
							{
								if (currentItem.image.Size.Height > 0)
								{
									currentItem.width = img_width = (currentItem.image.Size.Width * img_height) / currentItem.image.Size.Height;
									currentItem.height = img_height;
								}
							}
							else if (img_height == 0 && img_width > 0)
							{
								if (currentItem.image.Size.Width > 0)
								{
									currentItem.height = img_height = (currentItem.image.Size.Height * img_width) / currentItem.image.Size.Width;
									currentItem.width = img_width;
								}
							}
						}
					}
					else
					{
						// When no image is loaded, a placeholder 1 px wide, or the given size,
						// keeps the layout going.
						currentItem.width = 1;
						if (img_width > 0)
						{
							currentItem.width = img_width;
						}
						if (img_height > 0)
						{
							currentItem.height = img_height;
						}
					}
					currentItem.isImage = true;
					if (is_hyperlink == true)
					{
						currentItem.link = link;
						currentItem.hyperlinkId = mother.hyperlinkId;
					}

					currentItem.isLink = is_hyperlink;

					xpos += currentItem.width;

					Boolean wrap_this_text = xpos > screen_xpos;

					// A wrapped image is moved to the left margin of a new line. Afterwards ypos
					// goes down one more fontheight, so the following content starts below it at
					// the margin.
					if (wrap_this_text || is_X_newline)
					{
						maxHeight = 0;
						xpos = xstart;
						ypos += ystart;
						currentLine++;
						if (is_align_center == true)
						{
							ypos += fontheight / 2;
							is_align_center = false;
						}
						currentItem.xpos = xpos;
						currentItem.lineNum = currentLine;
						juster_y_position(currentItem);
						ypos += fontheight;
					}
					else
					{
						juster_y_position(currentItem);
					}
					if (is_hyperlink == true)
					{
						currentItem.link = link;
						currentItem.hyperlinkId = mother.hyperlinkId;
					}
					items.Add(currentItem);
					if (is_X_newline == true)
					{
						lastWasSpace = true;
					}
					is_X_newline = false;
					is_newline_before_P = false;

					// A fresh text item follows every image and takes the current color and link
					// state.
					currentItem = new htmldims(xpos, ypos, 0, fontheight, currentFont, currentLine);
					currentItem.color = currentColor;
					currentItem.isLink = is_hyperlink;
					currentItem.isImage = false;
					if (is_hyperlink == true)
					{
						currentItem.link = link;
					}

					items.Add(currentItem);
				}
				else
				{
					if (is_form == true)
					{
						// A pending INPUT ends the text run and becomes its own item. It is later
						// committed by the loop below, where is_input keeps its text and its
						// nonzero width keeps it from being measured again.
						if (input_type != 0)
						{
							currentItem.text = currentText.ToString();
							currentText.Length = 0;
							currentItem.width = get_string_width(currentFont, currentItem.text);
							xpos += currentItem.width;
							currentItem = new htmldims(xpos, ypos, 0, fontheight, currentFont, currentLine);
							currentItem.color = currentColor;
							currentItem.is_input = true;
							currentItem.form_id = form_id;
							if (input_type == htmldims.FORM_INPUT_TYPE.INPUT_TYPE_TEXT)
							{
								currentItem.font = currentFont_mono;
								currentItem.char_width = get_string_width(currentItem.font, "X");
								// A text field is monospaced and field_size characters wide,
								// measured with "X": size 10 with a 7 px "X" gives 70 px. Its text
								// is padded with spaces to that size, and the cursor sits at the
								// end of the value.
								currentItem.width = currentItem.char_width * input_size;
								currentItem.field_size = input_size;
								currentItem.text = input_value;
								currentItem.cursor_pos = currentItem.text.Length;
								while (currentItem.text.Length < currentItem.field_size)
								{
									currentItem.text = currentItem.text + " ";
								}
								currentItem.hyperlinkId = mother.hyperlinkId;
							}
							if (input_type == htmldims.FORM_INPUT_TYPE.INPUT_TYPE_BUTTON)
							{
								// Buttons are measured with two leading spaces and drawn with one
								// space on each side of the value.
								currentItem.width = get_string_width(currentItem.font, "  " + input_value);
								currentItem.text = " " + input_value + " ";
								currentItem.hyperlinkId = mother.hyperlinkId;
							}
							if (input_type == htmldims.FORM_INPUT_TYPE.INPUT_TYPE_CHECKBOX)
							{
								currentItem.width = get_string_width(currentItem.font, "[X] ");
								currentItem.text = input_value;
								currentItem.hyperlinkId = mother.hyperlinkId;
								currentItem.is_checked = is_checked;
							}
							currentItem.form_input_element_name = input_name;
							currentItem.form_input_element_type = input_type;
							currentItem.form_action = form_action;
							currentItem.form_method = form_method;
							// Cleared so that each INPUT tag produces exactly one item.
							input_type = 0;
							items.Add(currentItem);
						}
						else
						{
							currentItem.is_input = false;
						}
					}
					// Text is committed only on a line-break request or at a tag; plain characters
					// only add to the buffer. The loop repeats while a wrap happened, splitting a
					// long run across as many lines as it needs.
					Boolean wrap_this_text = false;
					do
					{
						wrap_this_text = false;
						if (is_X_newline == true || is_newline_before_P == true)
						{
							if (currentItem.is_input == false && currentText.Length > 0)
							{
								currentItem.width = get_string_width(currentItem.font, currentText.ToString());
							}
							wrap_this_text = (xpos + currentItem.width) > screen_xpos;
						}
						// With wrapping turned off, only explicit breaks end a line.
						if (mother.param_wrap == false)
						{
							wrap_this_text = false;
						}
						if (wrap_this_text == true ||
								is_X_newline == true || is_newline_before_P == true)
						{
							String backupText = null;
							if (wrap_this_text == true && currentText.Length > 0 && !currentItem.is_input)
							{
								lastWasSpace = true;
								String s2 = currentText.ToString();
								// Estimates how many characters fit from the average character
								// width plus 1, then grows the prefix while it still fits.
								// Example: a 300 px run of 50 characters gives 7 px, so 140 px of
								// free space starts the search at 20 characters.
								double charWidth = (double)currentItem.width / s2.Length; 
								charWidth += 1;
								int startAtPos = 10;
								if (charWidth != 0)
								{
									startAtPos = (screen_xpos - xpos) / (int)(charWidth);
								}
								Boolean findit = true;
								while (findit == true && startAtPos < s2.Length)
								{
									String x = s2.Substring(0, startAtPos);
									int check = get_string_width(currentItem.font, x);
									if (check + xpos < screen_xpos)
									{
										startAtPos++;
									}
									else
									{
										findit = false;
									}
								}

								startAtPos--;
								if (startAtPos >= s2.Length)
								{
									startAtPos = s2.Length - 1;
								}
								if (startAtPos < 0)
								{
									startAtPos = 0;
								}
								// The break goes at the last space at or before the fit point.
								// Without a space the word is broken at the fit point. The
								// remainder, with leading spaces trimmed, goes back into the
								// buffer for the next pass.
								int wrap_after_this_pos = s2.LastIndexOf(' ', startAtPos);
								if (wrap_after_this_pos == -1)
								{
									wrap_after_this_pos = startAtPos;
									if (wrap_after_this_pos + 1 >= s2.Length)
									{
										wrap_after_this_pos = s2.Length - 2;
									}

								}
								if (wrap_after_this_pos > 0 && wrap_after_this_pos + 1 < s2.Length)
								{
									backupText = s2.Substring(wrap_after_this_pos + 1);
									backupText = backupText.TrimStart(new Char[] { ' ' });
									currentText.Remove(wrap_after_this_pos, currentText.Length - wrap_after_this_pos);
								}
								else if (wrap_after_this_pos != startAtPos)
								{
									is_X_newline = true;
									backupText = s2.TrimStart(new Char[] { ' ' });
									currentText.Length = 0;

								}
								// Width 0 makes the shortened text get measured again below.
								currentItem.width = 0;
							}
							else
							{
								backupText = null;
							}

							if (is_li == true)
							{
								currentItem.text = "o " + currentText.ToString();
							}
							else if (currentItem.is_input == false)
							{
								currentItem.text = currentText.ToString();
							}

							is_li = false;
							if (currentItem.width == 0)
							{
								currentItem.width = get_string_width(currentItem.font, currentItem.text);
							}
							// The height is reset to the line height before the line is grown, so
							// a text item never carries an image's height.
							currentItem.height = fontheight;
							juster_y_position(currentItem);
							if (wrap_this_text == true
									|| is_X_newline == true)
							{
								// Resetting maxHeight is what advances the line: the next item
								// committed sees its full height as the delta and moves ypos down
								// by it.
								maxHeight = 0;

								if (is_center == true)
								{
									// The finished line is centered using xpos plus this item's
									// width as its used width. The center-end flag is applied only
									// after that, so the closing line is still centered.
									juster_items_to_center(xpos + currentItem.width, screen_xpos, currentLine);
								}
								if (is_center_end == true)
								{
									is_center = false;
									is_center_end = false;
								}

								xpos = xstart;
								ypos += ystart;
								currentLine++;
								if (wrap_this_text == false)
								{
									if (is_align_center == true)
									{
										ypos += fontheight / 2;
										is_align_center = false;
									}
								}
							}else {
							xpos += currentItem.width;
							}

							if (wrap_this_text == true)
							{
								// The continuation of a wrapped run keeps the wrapped item's
								// color, link and hyperlinkId, so a link split across lines stays
								// one link.
								htmldims wrapped_item = currentItem;
								currentItem = new htmldims(xpos, ypos, 0, fontheight, currentFont, currentLine);
								currentItem.color = wrapped_item.color;
								currentItem.isLink = wrapped_item.isLink;
								currentItem.hyperlinkId = wrapped_item.hyperlinkId;
								currentItem.isImage = false;
								if (is_hyperlink == true)
								{
									currentItem.link = wrapped_item.link;
								}
							}
							else
							{
								currentItem = new htmldims(xpos, ypos, 0, fontheight, currentFont, currentLine);
								currentItem.color = currentColor;
								currentItem.isLink = is_hyperlink;
								currentItem.hyperlinkId = mother.hyperlinkId;
								currentItem.isImage = false;
								if (is_hyperlink == true)
								{
									currentItem.link = link;
								}
							}
							items.Add(currentItem);
							if (is_X_newline == true)
							{
								lastWasSpace = true;
							}
							currentText.Length = 0;
							if (backupText != null && backupText.Length > 0)
							{
								currentText.Append(backupText);
								lastWasSpace = false;
							}
						}
					} while (wrap_this_text == true);
					is_X_newline = false;
					is_newline_before_P = false;
				}
				is_img = false;
			}
			// Whatever text is left is committed to the last item and its line is adjusted. It is
			// not centered, because no line break follows it.
			if (currentItem.isImage == false)
			{
				currentItem.text = currentText.ToString();
				currentItem.width = get_string_width(currentItem.font, currentItem.text);
			}
			juster_y_position(currentItem);

			return items;
		}

	}
}
