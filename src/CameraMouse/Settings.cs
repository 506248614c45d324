namespace CameraMouse.Settings
{
    /// <summary>
    /// The program's settings, kept in memory for the run.
    /// </summary>
    public class Config
    {
        // find the feature again after a 5-4-3-2-1 count when the track point is lost
        public bool Run_54321_OnLossOfTrackPoint = true;

        // mirror each frame before it is tracked
        public bool RevHoriz = false;

        // the tracker's images are 8-bit gray
        public int PixelDepth = 8;
        public int PixelChannels = 1;

        public string CameraSettings = "640x480";
        public string Moniker;
    }
}
