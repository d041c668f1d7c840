/*
 * Provides word wrapping for drawing text within a pixel width. It also shifts a panel upward so
 * that a focused control stays visible above the on-screen keyboard.
 */
namespace TorsaRio.UserControls
{
  using System;
  using System.Collections.Generic;
  using System.Text.RegularExpressions;
  using System.Drawing;
  using Microsoft.WindowsCE.Forms;
  using System.Windows.Forms;

  class Util
  {
    /// <summary>
    /// These are the separator characters where text may be broken across lines.
    /// </summary>
    public const string NonAlphaNumCharsRegex = @"[ \.,:;\-\(\)!\*]";

    public static List<string> SplitInLines(string text, Graphics g, Font font, int maxWidth, out int lineHeight)
    {
      lineHeight = 0;
      // The lookbehind splits just after each separator, so separators stay at the end of the
      // piece before them and joining the pieces gives back the trimmed text.
      string[] parts = Regex.Split(text.TrimEnd(), "(?<=" + NonAlphaNumCharsRegex + ")+", RegexOptions.ExplicitCapture);

      int currentWidth = 0;
      int currentLine = 1;
      List<string> lines = new List<string>();
      string currentText = String.Empty;
      for (int i = 0; i < parts.Length; i++)
      {
        String part = parts[i];
        SizeF size = g.MeasureString(part, font);
        int partWidth = (int)size.Width;
        // A piece wider than maxWidth that starts an empty line is kept whole on its own line;
        // without this, the retry below would loop forever.
        bool forceLineBreak = (currentWidth == 0) && (partWidth > maxWidth);

        currentWidth += (int)size.Width;
        if ((int)size.Height > 0)
        {
          // lineHeight ends as the last non-zero measured height.
          lineHeight = (int)size.Height;
        }
        // On overflow the current line is emitted and i-- reprocesses the same piece on a fresh
        // line. For example, with maxWidth 100 and pieces 60 and 50 wide, the total reaches 110,
        // the first line is emitted, and the 50 piece starts the next line.
        if (!forceLineBreak && currentWidth > maxWidth)
        {
          i--; // force this part to not be skipped. 
          currentLine++;
          lines.Add(currentText);
          currentText = String.Empty;
          currentWidth = 0;
        }
        else
        {
          currentText += part;
        }
      }
      if (currentText != String.Empty)
      {
        lines.Add(currentText);
      }
      return lines;
    }

    public static void FixControlHiddenByInputPanel(InputPanel keyboard, Panel parentPanel, Control control)
    {
      // The fixer is not stored anywhere; its event subscriptions keep it alive.
      new KeyboardFixer(keyboard, parentPanel, control);
    }

    /*
     * An awful bit of code due to the way the Smartphone Framework magically changes the layout. A lot of 
     * trial and error, inverse thinking, backward engineering and lots of patience finding this code.
     */
    private class KeyboardFixer
    {
      private InputPanel _keyboard;
      private Panel _parentPanel;
      private Control _control;

      internal KeyboardFixer(InputPanel keyboard, Panel parentControl, Control control)
      {
        keyboard.EnabledChanged += new EventHandler(InputPanel_EnabledChanged);
        _control = control;
        _keyboard = keyboard;
        _parentPanel = parentControl;
        // The same handler runs on focus changes, so the shift is applied or undone when focus
        // moves, not only when the keyboard toggles.
        _control.GotFocus += new EventHandler(InputPanel_EnabledChanged);
        _control.LostFocus += new EventHandler(InputPanel_EnabledChanged);
      }

      public void InputPanel_EnabledChanged(object sender, EventArgs args)
      {
        InputPanel inputPanel = _keyboard;
        Panel parentPanel = _parentPanel;
        Control control = _control;
        // A negative Y means the panel is already shifted, which prevents shifting it twice.
        bool panelFixed = parentPanel.Location.Y < 0;

        if (inputPanel.Enabled && control.Focused)
        {
          if (!panelFixed)
          {
            Rectangle r = inputPanel.VisibleDesktop;
            Point location = parentPanel.Location;
            // The offset is how far the control's bottom lies below the visible height, plus 5
            // pixels. For example, a visible area from 0 to 300 and a control bottom of 350 give
            // 55, moving the panel to -55.
            int offset = control.Bottom - r.Bottom + r.Top + 5;
            parentPanel.Location = new Point(location.X, location.Y - offset);
          }
        }
        else
        {
          // When the keyboard is off or the control has lost focus, the panel returns to Y = 0.
          parentPanel.Location = new Point(parentPanel.Location.X, 0);
        }
      }
    }
  }
}
