/*
 * Lists scanner models as enum values, each a series prefix (0, 0x100 or 0x4000) plus one model
 * bit; the card orientation enum has no values.
 */
namespace Custom.CeScannerAPI
{
    public class CeScannerAPI
    {
        #region enum_Scanner

        public enum Scanner
        {
            NONE = 0,
            //standard series
            SCAN216 = 0x1,
            SCAN216H300 = 0x2,
            SCAN105 = 0x4,
            //mid series
            KUBEIISCANNERVP = 0x101,
            KUBEIISCANNER = 0x102,
            KUBEIISCANNER120 = 0x104,
            KUBEIIISCANNER = 0x108,
            //high series
            SCANNERA4COLOR = 0x4001,
            /// <summary>
            /// For example, 0x4002 is the high-series prefix 0x4000 plus model bit 0x2.
            /// </summary>
            SCANA4VOID = 0x4002,
            SCANA4SE = 0x4004,
            SCANNERA6 = 0x4008,
        }

        #endregion

        public enum CardOrientation
        {
        }
    }
}
