// Stand-in for the laptop vendor's SDK client and its device: the display modes the device saves.
namespace UniwillSdkClient.UniwillService
{
    public enum DisplayModeType
    {
        None,
        Custom,
        Gaming,
        Movie,
        TopsUp
    }

    /// <summary>
    /// One saved display mode: brightness and contrast 0 to 100, colour temperature 2400 to 9500 K,
    /// red, green and blue gains 0 to 255.
    /// </summary>
    public class DisplayMode
    {
        public DisplayModeType Type { get; set; }

        public int Index { get; set; }

        public int Red { get; set; }

        public int Green { get; set; }

        public int Blue { get; set; }

        public int BrightnessAC { get; set; }

        public int BrightnessDC { get; set; }

        public int ColorTemp { get; set; }

        public float Contrast { get; set; }
    }
}
