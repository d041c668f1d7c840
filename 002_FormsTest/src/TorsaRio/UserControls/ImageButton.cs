/*
 * Shows an icon's bitmaps in a picture box that acts as a button. It shows the highlighted image
 * while pressed, the disabled one when Enabled is false and the standard one otherwise. With
 * BlinkOnClick set, mouse-up is ignored and a worker thread clears the highlight after 300 ms. The
 * icon's LoadAll must have run, since SetPicture only reads its properties.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using TorsaRio.Entities;


namespace TorsaRio.UserControls
{
	public class ImageButton : PictureBox, System.ComponentModel.ISupportInitialize
	{
		private WelsaviaIcon _icon;
		private bool _inited = false;
		private bool _hightlighted =  false;

		private delegate void MethodInvoker();


		public WelsaviaIcon Icon
		{
			get { return _icon; }
			set
			{
				_icon = value;
				SetPicture();
			}
		}
		public bool BlinkOnClick { get; set; }

		/// <summary>
		/// Hides the base property, so setting Enabled through an ImageButton reference also swaps
		/// the picture. Setting it through a Control reference does not.
		/// </summary>
		public new bool Enabled
		{
			get { return base.Enabled; }
			set
			{
				base.Enabled = value;
				SetPicture();
			}
		}
		public ImageButton()
		{
			MouseDown += new MouseEventHandler(ImageButton_MouseDown);
			MouseUp += new MouseEventHandler(ImageButton_MouseUp);
		}

		private void ImageButton_MouseUp(object sender, MouseEventArgs e)
		{
			// In blink mode Blink clears the highlight instead, so even a quick click shows it for
			// 300 ms.
			if (BlinkOnClick) return;
			_hightlighted = false;
			SetPicture();
		}

		private void ImageButton_MouseDown(object sender, MouseEventArgs e)
		{
			_hightlighted = true;
			SetPicture();
			if (BlinkOnClick)
			{
				StartBlink();
			}
		}

		private void StartBlink()
		{
			var t = new Thread(Blink);
			t.Start();
		}

		/// <summary>
		/// Runs on a worker thread, so the picture update must be marshalled back to the UI thread
		/// through Invoke. A button closed meanwhile has no picture left to reset.
		/// </summary>
		private void Blink()
		{
			Thread.Sleep(300);
			_hightlighted = false;
			try
			{
				Invoke(new MethodInvoker(SetPicture));
			}
			catch (System.InvalidOperationException)
			{
			}
		}

		public ImageButton(WelsaviaIcon icon)
			: this()
		{
			Icon = icon;
		}
		private void Init()
		{
			SetPicture();
			_inited = true;
		}
		private void SetPicture()
		{
			if (Icon == null) return;
			// Highlight is checked first, so a pressed button shows its highlighted image even
			// when it is disabled.
			if (_hightlighted)
			{
				Image =  Icon.Highlighted;
				return;
			}
			if (!Enabled)
			{
				Image =  Icon.Disabled;
				return;
			}
			Image =  Icon.Standard;
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			// Applies the picture on the first paint and marks the button as initialized.
			if(!_inited)Init();
			base.OnPaint(e);
		}

		#region Implementation of ISupportInitialize

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
		#endregion
	}
}
