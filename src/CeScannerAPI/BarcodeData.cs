/*
 * Holds one decoded barcode: its format, text, raw bytes and location, which code in the same
 * assembly sets through internal setters while other callers only read them.
 */
using System.Drawing;
namespace Custom.CeScannerAPI
{
public class BarcodeData{
        /// <summary>
        /// Each value is a distinct power of two, so formats can be OR-ed into one mask.
        /// </summary>
        public enum BarcodeFormat{
                AZTEC=0x1,
                CODABAR=0x2,
                CODE_39=0x4,
                CODE_93= 0x8,
                CODE_128=0x10,
                DATA_MATRIX=0x20,
                EAN_8=0x40,
                EAN_13=0x80,
                ITF=0x100,
                MAXICODE = 0x200,
                PDF_417 = 0x400,
                QR_CODE = 0x800,
                UPC_A = 0x4000,
				UPC_E = 0x8000
        }
        
        BarcodeFormat format;
        string data;
        byte[] raw_data;
        Rectangle position;

        public BarcodeFormat Format{
                get{ return format; }
                internal set{ format=value; }
        }
        
        public string Data{
                get{ return data; }
                internal set{ data=value; }
        }
        
        public byte[] RawData{
                get{ return raw_data; }
                internal set{ raw_data=value; }
        }

        public Rectangle Position{
                get{ return position;}
                internal set{ position=value; }
        }
        
        /// <summary>
        /// Leaves every field at its default: Format is 0, which matches no named member, and Data
        /// and RawData are null.
        /// </summary>
        public BarcodeData(){
        }
}
}
