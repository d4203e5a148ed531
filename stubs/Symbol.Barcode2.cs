// Stand-in for Symbol.Barcode2, the barcode scanner SDK of the Windows CE handheld (Symbol/Motorola/Zebra),
// which is not to be had here. Scans come from the text file named by the environment variable
// BARCODE_SCANS: each line added to it while a read is armed by StartScan is handed, as one SUCCESS
// scan whose Text is that line, to the attached handler on the UI thread. Without the variable
// InitBarcode answers false, as on a handheld without a scanner.
using System;
using System.IO;
using System.Text;

namespace Symbol.Barcode2
{
	public enum Results
	{
		SUCCESS,
		E_SCN_DEVICEFAILURE,
		E_SCN_READTIMEOUT,
		E_SCN_READINCOMPATIBLE
	}

	public class ScanData
	{
		public Results Result;
		public string Text;

		public ScanData(Results result, string text)
		{
			this.Result = result;
			this.Text = text;
		}
	}

	public class ScanDataCollection
	{
		private ScanData first;

		public ScanDataCollection(ScanData first)
		{
			this.first = first;
		}

		public ScanData GetFirst
		{
			get { return this.first; }
		}
	}

	public class Barcode2
	{
		public delegate void OnScanHandler(ScanDataCollection scanDataCollection);
	}

	public class API
	{
		private string scan_file = null;
		private long scan_offset = 0;
		private bool is_armed = false;
		private Barcode2.OnScanHandler handler = null;
		private System.Windows.Forms.Timer scan_timer = null;

		public bool InitBarcode()
		{
			this.scan_file = Environment.GetEnvironmentVariable("BARCODE_SCANS");
			if (this.scan_file == null || this.scan_file.Length == 0)
				return false;
			if (File.Exists(this.scan_file))
				this.scan_offset = new FileInfo(this.scan_file).Length;
			this.scan_timer = new System.Windows.Forms.Timer();
			this.scan_timer.Interval = 100;
			this.scan_timer.Tick += new EventHandler(this.scan_timer_Tick);
			this.scan_timer.Enabled = true;
			return true;
		}

		public void AttachScanNotify(Barcode2.OnScanHandler h)
		{
			this.handler = h;
		}

		public void StartScan(bool is_continuous)
		{
			this.is_armed = true;
		}

		public void StopScan()
		{
			this.is_armed = false;
		}

		public void TermBarcode()
		{
			this.is_armed = false;
			if (this.scan_timer != null)
			{
				this.scan_timer.Dispose();
				this.scan_timer = null;
			}
		}

		private void scan_timer_Tick(object sender, EventArgs e)
		{
			byte[] data;
			try
			{
				using (FileStream fs = new FileStream(this.scan_file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					if (fs.Length <= this.scan_offset)
						return;
					fs.Seek(this.scan_offset, SeekOrigin.Begin);
					data = new byte[fs.Length - this.scan_offset];
					fs.Read(data, 0, data.Length);
				}
			}
			catch (IOException)
			{
				return;
			}
			if (this.is_armed == false)
			{
				// lines added while no read is armed are not scanned
				this.scan_offset += data.Length;
				return;
			}
			int end = Array.IndexOf(data, (byte)'\n');
			if (end == -1)
				return;
			this.scan_offset += end + 1;
			string line = Encoding.UTF8.GetString(data, 0, end).TrimEnd('\r');
			this.is_armed = false;
			if (this.handler != null)
				this.handler(new ScanDataCollection(new ScanData(Results.SUCCESS, line)));
		}
	}
}
