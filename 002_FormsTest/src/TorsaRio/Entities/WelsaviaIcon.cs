/*
 * Holds the standard, disabled and highlighted bitmaps of one icon. LoadAll reads them from PNG
 * files named by the base name plus a suffix. GetByControlState and the properties return null
 * until LoadAll has run.
 */
using System.Drawing;
using System.IO;
using Business;
using System.Windows.Forms;

namespace TorsaRio.Entities
{
	public class WelsaviaIcon
	{
		public static string FileExtension = ".png";
		public static string DisabledSuffix = "_d";
		public static string HighlightedSuffix = "_h";
		public static string StandardSuffix = "_s";
		private string _filename;
		private Bitmap _imageStandard;
		private Bitmap _imageDisabled;
		private Bitmap _imageHighlighted;

		public Bitmap GetByControlState(Control control)
		{
			if (!control.Enabled) return _imageDisabled;
			return _imageStandard;
		}

		public Bitmap Highlighted
		{
			get { return _imageHighlighted; }
		}

		public Bitmap Disabled
		{
			get { return _imageDisabled; }
		}

		public Bitmap Standard
		{
			get { return _imageStandard; }
		}


		public WelsaviaIcon(string filename)
		{
			_filename = filename;
		}

		public void LoadAll()
		{
			var path = Context.AppPath + Path.DirectorySeparatorChar;
			// A base name starting with the directory separator is used as a full path. Any other
			// name is relative to the application folder, so "ok" loads "ok_s.png", "ok_d.png" and
			// "ok_h.png" from there.
			if(_filename.StartsWith(Path.DirectorySeparatorChar.ToString())) path = "";
			_imageStandard = new Bitmap(path + _filename + StandardSuffix + FileExtension);
			_imageDisabled = new Bitmap(path + _filename + DisabledSuffix + FileExtension);
			_imageHighlighted = new Bitmap(path + _filename + HighlightedSuffix + FileExtension);
		}
	}
}
