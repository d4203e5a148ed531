/*
 * Holds the place, size, font and content of one laid-out page item, with fields for images, links
 * and form inputs. The browser keeps these in its htmllist, and the tests find items by text,
 * is_input or isImage and aim taps at their geometry.
 */
using System;
using System.Drawing;

namespace mbrowser
{
	// One laid-out item of a page: a run of text, an image, a link or a form field.
	public class htmldims
	{
		public class FORM_INPUT_TYPE
		{
			public const int INPUT_TYPE_TEXT = 1;
			public const int INPUT_TYPE_BUTTON = 2;
			public const int INPUT_TYPE_CHECKBOX = 3;
		}

		public int xpos;
		public int ypos;
		public int width;
		public int height;
		public Font font;
		public int lineNum;
		public String text = "";
		public Color color = Color.Black;

		public Image image = null;
		public bool image_transparent = false;
		public bool isImage = false;

		public bool isLink = false;
		public String link = null;
		public int hyperlinkId = -1;

		public bool is_input = false;
		public bool is_checked = false;
		public int form_id = 0;
		public String form_action = null;
		public String form_method = null;
		public String form_input_element_name = null;
		/// <summary>
		/// Holds one of the FORM_INPUT_TYPE values; the default of 0 matches none of them.
		/// </summary>
		public int form_input_element_type = 0;
		public int field_size = 0;
		public int char_width = 0;
		public int cursor_pos = 0;

		/// <summary>
		/// Sets only placement, font and line; every other field keeps its default until the layout
		/// fills it in.
		/// </summary>
		public htmldims(int xpos, int ypos, int width, int height, Font font, int lineNum)
		{
			this.xpos = xpos;
			this.ypos = ypos;
			this.width = width;
			this.height = height;
			this.font = font;
			this.lineNum = lineNum;
		}
	}
}
