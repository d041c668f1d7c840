/*
 * Holds process-wide static state: the shared Config that AuthForm reads and writes, fixed date
 * and text fonts, a size factor and a background-start flag. Config starts as null and must be
 * assigned before AuthForm reads or saves account settings.
 */
namespace TorsaRio
{
  using System.Drawing;
  using Business.Entities;

  public class MobileContext
  {
    public static Config Config;

    public static Font DateFontSmall = new Font("Tahoma", 8.25F, FontStyle.Regular);
    public static Font DateFontMedium = new Font("Tahoma", 10F, FontStyle.Regular);
    public static Font DateFontLarge = new Font("Tahoma", 12F, FontStyle.Regular);

    public static Font TextFontSmall = new Font(FontFamily.GenericSansSerif, 10F, FontStyle.Regular);
    public static Font TextFontMedium = new Font(FontFamily.GenericSansSerif, 12F, FontStyle.Regular);
    public static Font TextFontLarge = new Font(FontFamily.GenericSansSerif, 14F, FontStyle.Regular);

    public static float SizeFactor;
    public static bool StartInBackground;
  }
}
