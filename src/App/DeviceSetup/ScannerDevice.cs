namespace App.DeviceSetup
{
    /// <summary>
    /// A connected scanner, known by its "VID_xxxx&amp;PID_yyyy" string.
    /// </summary>
    internal sealed class ScannerDevice
    {
        private string vidPid;

        public string VidPid
        {
            get
            {
                return vidPid;
            }
            set
            {
                vidPid = value;
            }
        }
    }
}
