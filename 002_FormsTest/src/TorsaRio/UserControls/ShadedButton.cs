/*
 * Draws a flat two-tone button: the top half in Color1, the bottom half in Color2, with the Text
 * property centred over them. Each colour gets a pressed shade from LightenOrDarken when it is
 * set. Mouse down and up flip _pressed and invalidate, so OnPaint swaps in the pressed shades
 * while the button is held. Disabled buttons draw their text in gray, and the Enabled and TextCopy
 * setters invalidate so the change is repainted.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;


namespace TorsaRio.UserControls
{
	public class ShadedButton : UserControl
	{
		/// <summary>
		/// Set by MouseDown and cleared by MouseUp; OnPaint reads it to choose between the normal
		/// and pressed shades.
		/// </summary>
		bool _pressed;
		/// <summary>
		/// Lets OnPaint run InitColors if painting happens before the colours were set.
		/// </summary>
		bool _inited = false;

		Color _color1Pressed;
		Color _color2Pressed;

		Color _color1;
		public Color Color1
		{
			get { return _color1; }
			set
			{
				if (_color1 != value)
				{
					_color1 = value;
					// The pressed shade is derived once here from the current ButtonPressContrast,
					// so changing the contrast later does not alter colours already set.
					_color1Pressed = LightenOrDarken(_color1);
				}
			}
		}

		Color _color2;
		public Color Color2
		{
			get { return _color2; }
			set
			{
				if (_color2 != value)
				{
					_color2 = value;
					_color2Pressed = LightenOrDarken(_color2);
				}
			}
		}

		/// <summary>
		/// Per-channel step used by LightenOrDarken; the constructor sets it to 40 before
		/// InitColors, so the default shades use that value.
		/// </summary>
		public int ButtonPressContrast { get; set; }

		/// <summary>
		/// Text accessed here to prevent the potential for cross-thread
		/// exceptions
		/// </summary>
		[DefaultValue("Button")]
		public string TextCopy
		{
			// Reads and writes the Text property declared in this class, which is the one OnPaint
			// draws, and invalidates on set so the new text shows.
			get { return this.Text; }
			set
			{
				this.Text = value;
				Invalidate();
			}
		}

		public new bool Enabled
		{
			get { return base.Enabled; }
			set
			{
				if (base.Enabled != value)
				{
					base.Enabled = value;
					Invalidate();
				}
			}
		}


		/// <summary>
		/// Hides the inherited Text with a plain auto-property; setting it alone does not
		/// invalidate, while TextCopy sets it and invalidates.
		/// </summary>
		public new string Text { get; set; }

		public ShadedButton()
		{
			InitializeComponent();
			this.ButtonPressContrast = 40;
			this.TextCopy = "Button";
			InitColors();
			TextChanged += new EventHandler(ShadedButton_TextChanged);
			this.EnabledChanged += (object c, EventArgs e) => { Invalidate(); };
		}

		void InitColors()
		{
			// Skips colour setup once the control is disposed.
			if (IsDisposed) return;
			ForeColor = Color.Black;
			Color1 = Color.Gray;
			Color2 = Color.LightGray;

			// Recomputed explicitly because the Color1 and Color2 setters skip the work when the
			// value is unchanged.
			_color1Pressed = LightenOrDarken(Color1);
			_color2Pressed = LightenOrDarken(Color2);
			_inited = true;
		}

		public override void Refresh()
		{
			base.Refresh();
		}

		private void ShadedButton_TextChanged(object sender, EventArgs e)
		{
			// Update paints any already invalidated area at once instead of waiting for the next
			// paint message.
			this.Update();
		}

		Color LightenOrDarken(Color color)
		{
			Color cretVal = Color.Black;
			try
			{
				int contrast = ButtonPressContrast;
				int red, blue, green;
				// Colours brighter than mid-grey are darkened by the contrast (40 by default) per
				// channel and darker ones lightened, each clamped to 0..255; gray 128,128,128 sums
				// to exactly 384, so it lightens to 168.
				if ((color.R + color.G + color.B) > (3 * 128))
				{
					red = color.R - contrast;
					green = color.G - contrast;
					blue = color.B - contrast;
					if (red < 0) red = 0;
					if (green < 0) green = 0;
					if (blue < 0) blue = 0;
				}
				else
				{
					red = color.R + contrast;
					green = color.G + contrast;
					blue = color.B + contrast;
					if (red > 255) red = 255;
					if (green > 255) green = 255;
					if (blue > 255) blue = 255;
				}
				// Example: LightGray 211,211,211 sums to 633, above 384, so it darkens to
				// 171,171,171; any exception leaves black as the result.
				cretVal = Color.FromArgb(red, green, blue);
			}
			catch (Exception)
			{
			}
			return cretVal;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (!_inited)
				InitColors();
			Color c1 = Color1;
			Color c2 = Color2;
			Graphics g = e.Graphics;
			if (_pressed)
			{
				c1 = _color1Pressed;
				c2 = _color2Pressed;
			}

			// Example: at the designer height of 89 pixels hheight is 44, so rows 0 to 43 take the
			// upper colour and the rows from 44 down take the lower one.
			int hheight = this.Height / 2;

			using (SolidBrush upper = new SolidBrush(c1))
			using (SolidBrush lower = new SolidBrush(c2))
			{
				g.FillRectangle(upper, 0, 0, Width, hheight);
				g.FillRectangle(lower, 0, hheight, Width, Height);
			}

			// The text is centred by measuring it in the control font and offsetting it by half
			// the spare width and height.
			SizeF size = g.MeasureString(Text, this.Font);
			Color textColor = this.ForeColor;
			if (!this.Enabled)
				textColor = Color.Gray;
			using (SolidBrush textBrush = new SolidBrush(textColor))
				g.DrawString(Text, this.Font, textBrush,
									 (this.Width - size.Width) / 2f,
									 (this.Height - size.Height) / 2f);
		}

		/// <summary>
		/// Left empty because OnPaint fills the whole client area itself.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}


		private void ShadedButton_MouseDown(object sender, MouseEventArgs e)
		{
			_pressed = true;
			// Invalidate queues a repaint so the pressed shades appear.
			Invalidate();
		}

		private void ShadedButton_MouseUp(object sender, MouseEventArgs e)
		{
			_pressed = false;
			Invalidate();
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ShadedButton
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.Gray;
			this.Name = "ShadedButton";
			this.Size = new System.Drawing.Size(169, 89);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ShadedButton_MouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ShadedButton_MouseUp);
			this.ResumeLayout(false);
		}
	}
}
