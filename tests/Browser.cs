using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace mbrowser.Tests
{
	// Pages served from 127.0.0.1; every request is kept as "METHOD /path?query body".
	public class PageServer : IDisposable
	{
		private HttpListener listener = new HttpListener();
		public string url;
		public Dictionary<string, string> pages = new Dictionary<string, string>();
		public Dictionary<string, string> types = new Dictionary<string, string>();
		public Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
		public List<string> requests = new List<string>();
		public int delay_ms = 0;

		public PageServer()
		{
			// Port 0 lets the system pick a free port; the probe then frees it so the listener
			// below can take it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			this.url = "http://127.0.0.1:" + port;
			this.listener.Prefixes.Add(this.url + "/");
			this.listener.Start();
			new Thread(this.serve) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Runs until Dispose closes the listener, which makes GetContext throw and ends the loop.
		/// </summary>
		private void serve()
		{
			while (this.listener.IsListening)
			{
				HttpListenerContext c;
				try { c = this.listener.GetContext(); }
				catch (Exception) { return; }
				string body = new StreamReader(c.Request.InputStream).ReadToEnd();
				string path = c.Request.Url.AbsolutePath;
				// Locked because the test's thread reads this list through was_asked while this
				// thread adds to it.
				lock (this.requests)
					this.requests.Add(c.Request.HttpMethod + " " + c.Request.Url.PathAndQuery + " " + body);
				// The request is recorded before this delay, so a test can see it while the answer
				// is still held back.
				if (this.delay_ms > 0)
					Thread.Sleep(this.delay_ms);
				byte[] data = null;
				// A path in files wins over the same path in pages.
				if (this.files.ContainsKey(path))
					data = this.files[path];
				else if (this.pages.ContainsKey(path))
					data = Encoding.UTF8.GetBytes(this.pages[path]);
				if (data == null)
					c.Response.StatusCode = 404;
				else
				{
					c.Response.ContentType = this.types.ContainsKey(path) ? this.types[path] : "text/html";
					c.Response.OutputStream.Write(data, 0, data.Length);
				}
				// Closing can fail when the browser has already dropped the request, as an aborted
				// download does; serving goes on.
				try { c.Response.Close(); }
				catch (Exception) { }
			}
		}

		// Answers one request, on a port of its own, with the start of a page, then drops the connection after ms
		public static string cut_off(string start, int ms)
		{
			TcpListener cutter = new TcpListener(IPAddress.Loopback, 0);
			cutter.Start();
			new Thread(() =>
			{
				using (Socket s = cutter.AcceptSocket())
				{
					s.Receive(new byte[4096]);
					// Content-Length promises 5000 bytes but only start is sent, so the body is
					// never complete when the connection is reset.
					s.Send(Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: text/html\r\nContent-Length: 5000\r\n\r\n" + start));
					Thread.Sleep(ms);
					s.LingerState = new LingerOption(true, 0); // a reset, not an orderly end
				}
				// Serves this one connection only, then frees the port.
				cutter.Stop();
			}) { IsBackground = true }.Start();
			return "http://127.0.0.1:" + ((IPEndPoint)cutter.LocalEndpoint).Port + "/cut.html";
		}

		/// <summary>
		/// A prefix match on "METHOD /path?query body"; ending start with a space pins the whole
		/// path and query, since the body comes after it.
		/// </summary>
		public bool was_asked(string start)
		{
			lock (this.requests)
				return this.requests.Exists(r => r.StartsWith(start));
		}

		public void Dispose()
		{
			this.listener.Close();
		}
	}

	// Form1 as Program starts it, Application.Run(new Form1()) on a thread of its own, with its
	// message boxes read and closed; the test's thread looks at it and works it through Invoke.
	public class Browser : IDisposable
	{
		public Form1 form;
		public List<string> messages = new List<string>();
		public List<Exception> errors = new List<Exception>();
		public Action<Form> on_dialog = null;

		public static void settings(params string[] names_and_values)
		{
			RegistryKey sw = Registry.CurrentUser.CreateSubKey("Software");
			// A missing key is no error; every call starts from empty settings, so any setting not
			// named here is absent.
			sw.DeleteSubKeyTree("SolriRel", false);
			using (RegistryKey key = sw.CreateSubKey("SolriRel").CreateSubKey("mBrowser"))
			{
				// A trailing name without a value is skipped.
				for (int jj = 0; jj + 1 < names_and_values.Length; jj += 2)
					key.SetValue(names_and_values[jj], names_and_values[jj + 1]);
				key.Flush();
			}
		}

		public static string setting(string name)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\SolriRel\\mBrowser"))
				return (string)key.GetValue(name);
		}

		// One thread runs every browser, one after the other: Mono's WindowsFormsSynchronizationContext
		// posts to the thread that first made one, and the web requests' callbacks go there.
		private static System.Collections.Concurrent.BlockingCollection<Action> ui_work = new System.Collections.Concurrent.BlockingCollection<Action>();
		private static Thread ui_thread = null;
		private ManualResetEvent ended = new ManualResetEvent(false);

		// With no settings given, the registry is kept as the last browser left it
		public Browser(params string[] names_and_values)
		{
			if (names_and_values.Length > 0)
				settings(names_and_values);
			if (ui_thread == null)
			{
				// The one consumer runs each browser's Application.Run to its end, so a second
				// Browser's form is made only after the first has closed; dispose one before
				// making the next.
				ui_thread = new Thread(() => { foreach (Action work in ui_work.GetConsumingEnumerable()) work(); });
				ui_thread.IsBackground = true;
				// Windows Forms wants a single-threaded apartment.
				ui_thread.SetApartmentState(ApartmentState.STA);
				ui_thread.Start();
			}
			ManualResetEvent made = new ManualResetEvent(false);
			ui_work.Add(() =>
			{
				// Exceptions in the form's handlers land here and fail the test in Dispose.
				ThreadExceptionEventHandler on_error = (s, e) => this.errors.Add(e.Exception);
				Application.ThreadException += on_error;
				// Made on this thread, the timer also ticks inside message boxes' modal loops,
				// which pump the same thread.
				System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
				closer.Interval = 50;
				closer.Tick += new EventHandler(this.close_dialogs);
				closer.Start();
				try
				{
					this.form = new Form1();
					// Set before Run, which returns only when the form closes; also set on failure
					// so the constructor does not hang.
					made.Set();
					Application.Run(this.form);
				}
				catch (Exception e)
				{
					this.errors.Add(e);
					made.Set();
				}
				closer.Dispose();
				Application.ThreadException -= on_error;
				this.ended.Set();
			});
			made.WaitOne();
			Assert.True(wait(() => this.form.Visible));
		}

		private void close_dialogs(object sender, EventArgs e)
		{
			// A copy, since closing a form changes OpenForms during the loop.
			foreach (Form f in new ArrayList(Application.OpenForms))
			{
				// A form with a private msgbox_text field is taken as a message box: its text is
				// recorded and it is closed as if answered.
				FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (text != null)
				{
					lock (this.messages)
						this.messages.Add((string)text.GetValue(f));
					f.Close();
				}
				else if (f is optionForm && f.Visible && this.on_dialog != null)
				{
					Action<Form> act = this.on_dialog;
					// Cleared so the action runs once; menu waits for it to be null.
					this.on_dialog = null;
					f.BeginInvoke(act, f); // not inside this tick, which a message box's loop would not tick again
				}
			}
		}

		public bool closed
		{
			get { return this.ended.WaitOne(0); }
		}

		// Runs f on the browser's own thread
		public T on_ui<T>(Func<T> f)
		{
			return (T)this.form.Invoke(f);
		}

		public void on_ui(Action f)
		{
			this.form.Invoke(f);
		}

		public bool wait(Func<bool> done, int ms = 10000)
		{
			int start = Environment.TickCount;
			// Subtracting TickCount values stays right across its wrap from int.MaxValue to
			// int.MinValue.
			while (Environment.TickCount - start < ms)
			{
				// A closed browser ends any wait as done, so wait(() => false) returns true only
				// once the browser has closed.
				if (this.closed || on_ui(done))
					return true;
				Thread.Sleep(20);
			}
			return false;
		}

		public bool said(string message)
		{
			return wait(() => { lock (this.messages) return this.messages.Contains(message); });
		}

		public List<htmldims> items
		{
			// A copy taken on the form's thread, so the test reads a snapshot that layout cannot
			// change under it.
			get { return on_ui(() => this.form.htmllist == null ? new List<htmldims>() : new List<htmldims>((htmldims[])this.form.htmllist.ToArray(typeof(htmldims)))); }
		}

		public string text
		{
			// Joined with no separator, so shows can match across neighbouring items.
			get { return string.Concat(this.items.ConvertAll(i => i.text)); }
		}

		public bool shows(string s)
		{
			return this.text.Contains(s);
		}

		public htmldims item(string s)
		{
			// The first item whose text contains s, or null.
			return this.items.Find(i => i.text.Contains(s));
		}

		public T control<T>(string name) where T : Control
		{
			// Searches nested controls too; with no such name, [0] throws.
			return on_ui(() => (T)this.form.Controls.Find(name, true)[0]);
		}

		public string url
		{
			get { return on_ui(() => control<TextBox>("textBoxURL").Text); }
		}

		// Types url in the URL box and presses Go, with "more" first if the toolbar has hidden
		public void go(string url)
		{
			// "more" showing means the toolbar with the URL box is hidden.
			if (visible(knap("moreKnap")))
				click(knap("moreKnap"));
			on_ui(() =>
			{
				control<TextBox>("textBoxURL").Text = url;
				control<Button>("goknap").PerformClick();
			});
		}

		// Opens the options dialog with the menu button, with "more" first if the toolbar has hidden
		public void menu(Action<Form> in_dialog)
		{
			this.on_dialog = in_dialog;
			if (visible(knap("moreKnap")))
				click(knap("moreKnap"));
			click(knap("menuKnap"));
			Assert.True(wait(() => this.on_dialog == null && !new ArrayList(Application.OpenForms).ToArray().Any(f => f is optionForm && ((Form)f).Visible)));
		}

		public static T in_form<T>(Form f, string name) where T : Control
		{
			return (T)f.Controls.Find(name, true)[0];
		}

		public object call(string method, params object[] args)
		{
			return on_ui(() => typeof(Form1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(this.form, args));
		}

		public object field(string name)
		{
			return on_ui(() => typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(this.form));
		}

		public ImageButton knap(string name)
		{
			return (ImageButton)field(name);
		}

		public bool visible(Control c)
		{
			return on_ui(() => c.Visible);
		}

		// A tap on the page at x, y, held a moment as a finger does
		public void tap(int x, int y)
		{
			xdotool("mousemove " + x + " " + y + " mousedown 1 sleep 0.25 mouseup 1");
		}

		// A tap on an item of the page, once the toolbar (whose URL box covers the top) has hidden
		public void tap(htmldims i)
		{
			Assert.True(wait(() => this.knap("moreKnap").Visible));
			int top = (int)field("nPosY");
			// Worked: ypos 400, height 20 and a scroll offset nPosY of 150 give a tap at y 400 -
			// 150 - 10 = 240.
			tap(i.xpos + i.width / 2, i.ypos - top - i.height / 2);
		}

		// A real click of the X display's pointer, on the middle of a control
		public void click(Control c)
		{
			System.Drawing.Point p = on_ui(() => c.PointToScreen(new System.Drawing.Point(c.Width / 2, c.Height / 2)));
			xdotool("mousemove " + p.X + " " + p.Y + " click 1");
			Thread.Sleep(300); // the next click is not taken for a double click
		}

		// Real key presses on the X display, such as "key Down" or "type abc"
		public void xdotool(string args)
		{
			// Waiting for xdotool and then 300 ms gives the form's thread time to handle the
			// events before the test looks.
			System.Diagnostics.Process.Start("xdotool", args).WaitForExit();
			Thread.Sleep(300);
		}

		public void Dispose()
		{
			// BeginInvoke so Dispose does not block on the form's thread; errors are checked only
			// after it has ended, so failures while closing count too.
			if (!this.closed)
				this.form.BeginInvoke(new Action(() => this.form.Close()));
			this.ended.WaitOne(10000);
			Assert.Empty(this.errors);
		}
	}
}
