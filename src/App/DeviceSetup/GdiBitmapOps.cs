/*
 * Image-processing helpers for System.Drawing bitmaps, plus one GDI path that converts a bitmap to
 * a 1- or 8-bit palettized bitmap. Most public methods take the bitmap by ref and work in one of
 * two ways. Either they rewrite every pixel in place through GetPixel/SetPixel, or they build a
 * new bitmap, dispose the caller's one and store a CloneBitmap copy back into the ref. Per-pixel
 * filters always write fully opaque colours, so any alpha in the source is dropped. Other helpers
 * load and save bitmaps as bytes, build grayscale images from raw byte buffers, and test pixel
 * buffers for light samples inside a square window.
 */
namespace App.DeviceSetup
{
    static class GdiBitmapOps
    {
        /// <summary>
        /// Passed to BitBlt as its raster-operation code in ConvertToIndexed.
        /// </summary>
        private static int SrcCopy = 13369376;
        /// <summary>
        /// Written into the Compression field of the DIB header, so the created section is an
        /// uncompressed bitmap.
        /// </summary>
        private static uint BiRgb = 0u;
        /// <summary>
        /// Passed as the usage argument of CreateDIBSection, so the header's palette entries are
        /// read as literal colour values.
        /// </summary>
        private static uint DibRgbColors = 0u;
        /// <summary>
        /// Selects the per-channel formula in RecolorBitmap; no other method reads it.
        /// </summary>
        public enum ColorMode
        {
            Normal,
            Inverted,
            Sepia
        }
        /// <summary>
        /// Managed layout of a DIB header with a 256-entry colour table after it, passed by ref to
        /// CreateDIBSection; field order must match the native header exactly or the call reads
        /// shifted values.
        /// </summary>
        private struct BitmapInfoHeader
        {
            public uint Size;
            public int Width;
            public int Height;
            public short Planes;
            public short BitCount;
            public uint Compression;
            public uint ImageSize;
            public int XPelsPerMeter;
            public int YPelsPerMeter;
            public uint ClrUsed;
            public uint ClrImportant;

            /// <summary>
            /// Marshalled inline as 256 entries, enough for the largest palette ConvertToIndexed
            /// builds (8 bits gives 256 colours); Size still holds only the 40-byte header length.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 256)]
            public uint[] Palette;
        }

        [System.Runtime.InteropServices.DllImport("gdiplus.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        private static extern int GdipBitmapGetPixel(System.Runtime.InteropServices.HandleRef bitmap, int x, int y, out int argb);
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(System.IntPtr handle);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern System.IntPtr GetDC(System.IntPtr window);
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern System.IntPtr CreateCompatibleDC(System.IntPtr deviceContext);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int ReleaseDC(System.IntPtr window, System.IntPtr deviceContext);
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern int DeleteDC(System.IntPtr deviceContext);
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern System.IntPtr SelectObject(System.IntPtr deviceContext, System.IntPtr handle);
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern int BitBlt(System.IntPtr targetDc, int x, int y, int width, int height, System.IntPtr sourceDc, int sourceX, int sourceY, int rasterOperation);
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern System.IntPtr CreateDIBSection(System.IntPtr deviceContext, ref GdiBitmapOps.BitmapInfoHeader info, uint usage, out System.IntPtr bits, System.IntPtr section, uint offset);

        /// <summary>
        /// Packs one palette entry with blue in bits 0-7, the first argument in bits 8-15 and the
        /// second in bits 16-23, each masked to one byte; the callers pass equal values, so the
        /// argument order does not change their results.
        /// </summary>
        private static uint PackRgbQuad(int green, int red, int blue)
        {
            return (uint)(blue & 255 | (green & 255) << 8 | (red & 255) << 16);
        }

        /// <summary>
        /// Walks every pixel column by column and keeps one channel per mode: Normal keeps red,
        /// Inverted keeps green and Sepia keeps blue. The other two channels have 255 subtracted,
        /// so the clamp below always forces them to 0.
        /// </summary>
        public static void RecolorBitmap(ref System.Drawing.Bitmap bitmap, GdiBitmapOps.ColorMode mode)
        {
            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    System.Drawing.Color color = bitmap.GetPixel(x, y);
                    int red = 0;
                    int green = 0;
                    int blue = 0;

                    // Example in Normal mode: a pixel (200, 120, 40) gives green 120 - 255 = -135
                    // and blue -215, so after clamping the result is (200, 0, 0).
                    if (mode == GdiBitmapOps.ColorMode.Normal)
                    {
                        red = color.R;
                        green = color.G - 255;
                        blue = color.B - 255;
                    }

                    else if (mode == GdiBitmapOps.ColorMode.Inverted)
                    {
                        red = color.R - 255;
                        green = color.G;
                        blue = color.B - 255;
                    }

                    else if (mode == GdiBitmapOps.ColorMode.Sepia)
                    {
                        red = color.R - 255;
                        green = color.G - 255;
                        blue = color.B;
                    }

                    // Clamps each channel into 0..255 before the byte casts, so a negative value
                    // cannot wrap around to a bright one.
                    red = System.Math.Max(red, 0);
                    red = System.Math.Min(255, red);
                    green = System.Math.Max(green, 0);
                    green = System.Math.Min(255, green);
                    blue = System.Math.Max(blue, 0);
                    blue = System.Math.Min(255, blue);
                    bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb((byte)red, (byte)green, (byte)blue));
                }
            }
        }

        /// <summary>
        /// Builds one 256-entry lookup table per channel before the loop, so the power function
        /// runs 768 times in total instead of three times per pixel; each channel is then remapped
        /// independently.
        /// </summary>
        public static void ApplyCurveTables(ref System.Drawing.Bitmap bitmap, double redGamma, double greenGamma, double blueGamma)
        {
            byte[] redTable = BuildCurveTable(redGamma);
            byte[] greenTable = BuildCurveTable(greenGamma);
            byte[] blueTable = BuildCurveTable(blueGamma);
            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    System.Drawing.Color color = bitmap.GetPixel(x, y);
                    bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(redTable[color.R], greenTable[color.G], blueTable[color.B]));
                }
            }
        }

        /// <summary>
        /// Gamma curve as a lookup table: entry i is 255 * (i/255)^(1/gamma), rounded by adding 0.5
        /// before truncation and capped at 255. A gamma above 1 brightens midtones and a gamma
        /// below 1 darkens them; gamma 1 gives the identity table.
        /// </summary>
        private static byte[] BuildCurveTable(double gamma)
        {
            byte[] table = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                // Example with gamma 2 and i = 64: 64/255 is about 0.251, its square root about
                // 0.501, times 255 gives 127.8, plus 0.5 gives 128.
                table[i] = (byte)System.Math.Min(255, (int)(255 * System.Math.Pow((double)i / 255, 1 / gamma) + 0.5));
            }

            return table;
        }

        /// <summary>
        /// Adds the same offset to all three channels of every pixel; the offset is first limited
        /// to -255..255, so a larger request has the same effect as the limit.
        /// </summary>
        public static void AdjustBrightness(ref System.Drawing.Bitmap bitmap, int brightness)
        {
            if (brightness < -255)
            {
                brightness = -255;
            }

            if (brightness > 255)
            {
                brightness = 255;
            }

            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    System.Drawing.Color color = bitmap.GetPixel(x, y);
                    // The sums can fall outside a byte (for example 200 + 100 = 300), so each
                    // channel is range-checked below before the byte cast; above 255 becomes 255.
                    int red = color.R + brightness;
                    int green = color.G + brightness;
                    int blue = color.B + brightness;

                    if (red < 0)
                    {
                        red = 1;
                    }

                    if (red > 255)
                    {
                        red = 255;
                    }

                    if (green < 0)
                    {
                        green = 1;
                    }

                    if (green > 255)
                    {
                        green = 255;
                    }

                    if (blue < 0)
                    {
                        blue = 1;
                    }

                    if (blue > 255)
                    {
                        blue = 255;
                    }

                    bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb((byte)red, (byte)green, (byte)blue));
                }
            }
        }

        /// <summary>
        /// Stretches or compresses each channel around mid-grey. The input is limited to -100..100
        /// and mapped to a squared factor, so -100 gives 0, 0 gives 1 and 100 gives 4.
        /// </summary>
        public static void AdjustContrast(ref System.Drawing.Bitmap bitmap, double contrast)
        {
            if (contrast < -100.0)
            {
                contrast = -100.0;
            }

            else if (contrast > 100.0)
            {
                contrast = 100.0;
            }

            // Example: contrast 50 gives (100 + 50) / 100 = 1.5, squared to 2.25; contrast -100
            // gives factor 0, which turns every channel into 127.5, stored as 127 by the
            // truncating cast.
            contrast = (100.0 + contrast) / 100.0;
            contrast *= contrast;

            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    System.Drawing.Color color = bitmap.GetPixel(x, y);
                    // Each channel is scaled to 0..1, centred on 0.5, multiplied by the factor and
                    // scaled back. With factor 2.25, channel 100 becomes (0.392 - 0.5) * 2.25 +
                    // 0.5 = 0.257, times 255 gives 65.6, stored as 65.
                    double red = color.R / 255.0;
                    red -= 0.5;
                    red *= contrast;
                    red += 0.5;
                    red *= 255;

                    // Clamping before the byte cast keeps large factors from wrapping; with factor
                    // 2.25, channel 200 reaches about 290 and is stored as 255.
                    if (red < 0)
                    {
                        red = 0;
                    }

                    else if (red > 255)
                    {
                        red = 255;
                    }

                    double green = color.G / 255.0;
                    green -= 0.5;
                    green *= contrast;
                    green += 0.5;
                    green *= 255;

                    if (green < 0)
                    {
                        green = 0;
                    }

                    else if (green > 255)
                    {
                        green = 255;
                    }

                    double blue = color.B / 255.0;
                    blue -= 0.5;
                    blue *= contrast;
                    blue += 0.5;
                    blue *= 255;

                    if (blue < 0)
                    {
                        blue = 0;
                    }
                    else if (blue > 255)
                    {
                        blue = 255;
                    }

                    bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb((byte)red, (byte)green, (byte)blue));
                }
            }
        }

        /// <summary>
        /// Bilinear resampling into a new bitmap of the requested size. Each target pixel maps back
        /// to a fractional source position and blends the four surrounding source pixels per
        /// channel. The caller's bitmap is disposed and the ref is replaced.
        /// </summary>
        public static void ResizeBilinear(ref System.Drawing.Bitmap bitmap, int width, int height)
        {
            // A zero width or height returns early and leaves the caller's bitmap untouched.
            if (width == 0)
            {
                return;
            }

            if (height == 0)
            {
                return;
            }

            System.Drawing.Imaging.PixelFormat format = bitmap.PixelFormat;

            // Indexed formats are swapped for 24-bit RGB because SetPixel cannot write to an
            // indexed bitmap.
            if ((format & System.Drawing.Imaging.PixelFormat.Indexed) != 0)
            {
                format = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
            }

            System.Drawing.Bitmap resized = new System.Drawing.Bitmap(width, height, format);
            // Scales are source size divided by target size, so they are above 1 when shrinking.
            // Example: source width 100 and target 40 give scaleX 2.5.
            double scaleX = bitmap.Width / (double)width;
            double scaleY = bitmap.Height / (double)height;
            System.Drawing.Color topLeft = default(System.Drawing.Color);
            System.Drawing.Color topRight = default(System.Drawing.Color);
            System.Drawing.Color bottomLeft = default(System.Drawing.Color);
            System.Drawing.Color bottomRight = default(System.Drawing.Color);

            for (int x = 0; x < resized.Width; x++)
            {
                for (int y = 0; y < resized.Height; y++)
                {
                    // With scaleX 2.5 and x = 3, the source position is 7.5, so left is 7, right
                    // is 8 and fractionX is 0.5.
                    int left = (int)System.Math.Floor(x * scaleX);
                    int top = (int)System.Math.Floor(y * scaleY);
                    // On the last source column or row the neighbour index is pulled back onto the
                    // same pixel, so GetPixel never reads past the edge and the blend just repeats
                    // that pixel.
                    int right = left + 1;
                    if (right >= bitmap.Width)
                    {
                        right = left;
                    }

                    int bottom = top + 1;
                    if (bottom >= bitmap.Height)
                    {
                        bottom = top;
                    }

                    // fractionX and fractionY are the weights of the right and bottom neighbours;
                    // remainderX and remainderY weight the left and top ones, so each pair sums to
                    // 1.
                    double fractionX = x * scaleX - left;
                    double fractionY = y * scaleY - top;
                    double remainderX = 1 - fractionX;
                    double remainderY = 1 - fractionY;
                    topLeft = bitmap.GetPixel(left, top);
                    topRight = bitmap.GetPixel(right, top);
                    bottomLeft = bitmap.GetPixel(left, bottom);
                    bottomRight = bitmap.GetPixel(right, bottom);
                    // Blends horizontally along the top and bottom rows, then vertically between
                    // those two results; each intermediate result is truncated to a byte, so
                    // results can land one step below an exact blend.
                    byte upper = (byte)(remainderX * topLeft.B + fractionX * topRight.B);
                    byte lower = (byte)(remainderX * bottomLeft.B + fractionX * bottomRight.B);
                    byte blue = (byte)(remainderY * upper + fractionY * lower);
                    upper = (byte)(remainderX * topLeft.G + fractionX * topRight.G);
                    lower = (byte)(remainderX * bottomLeft.G + fractionX * bottomRight.G);
                    byte green = (byte)(remainderY * upper + fractionY * lower);
                    upper = (byte)(remainderX * topLeft.R + fractionX * topRight.R);
                    lower = (byte)(remainderX * bottomLeft.R + fractionX * bottomRight.R);
                    byte red = (byte)(remainderY * upper + fractionY * lower);

                    resized.SetPixel(x, y, System.Drawing.Color.FromArgb(255, red, green, blue));
                }
            }

            // The original is disposed before the ref is overwritten. CloneBitmap returns null if
            // it fails before the copy is created, so the ref can end up null.
            bitmap.Dispose();
            bitmap = CloneBitmap(resized);
            resized.Dispose();
        }

        /// <summary>
        /// Replaces each channel with 255 minus itself. Example: (10, 200, 255) becomes (245, 55,
        /// 0).
        /// </summary>
        public static void InvertColors(ref System.Drawing.Bitmap bitmap)
        {
            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    System.Drawing.Color color = bitmap.GetPixel(x, y);
                    bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(255 - color.R, 255 - color.G, 255 - color.B));
                }
            }
        }

        /// <summary>
        /// Copies a rectangle of the source into a new bitmap of exactly the requested size and
        /// format, then replaces the caller's bitmap with a clone of it.
        /// </summary>
        public static void CropBitmap(ref System.Drawing.Bitmap bitmap, int x, int y, int width, int height, System.Drawing.Imaging.PixelFormat format)
        {
            // The target keeps the requested size even when the rectangle is clipped below, so any
            // part that lies outside the source stays as filled background.
            System.Drawing.Bitmap cropped = new System.Drawing.Bitmap(width, height, format);

            // Clips the copied area to the source's right and bottom edges. Example: a 100-wide
            // source cropped at x = 70 with width 50 copies 30 columns, and the last 20 columns of
            // the target stay white.
            if (x + width > bitmap.Width)
            {
                width = bitmap.Width - x;
            }

            if (y + height > bitmap.Height)
            {
                height = bitmap.Height - y;
            }

            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(cropped);

            try
            {
                System.Drawing.Brush background = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, 255, 255));
                // Filling with white first gives the uncovered area of the target a defined
                // colour.
                graphics.FillRectangle(background, 0, 0, cropped.Width, cropped.Height);
                graphics.DrawImage(bitmap, new System.Drawing.Rectangle(0, 0, width, height), x, y, width, height, System.Drawing.GraphicsUnit.Pixel);
                background.Dispose();
            }

            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }

            // Same replacement order as in ResizeBilinear: dispose the original, store a clone,
            // dispose the intermediate.
            bitmap.Dispose();
            bitmap = CloneBitmap(cropped);
            cropped.Dispose();
        }

        /// <summary>
        /// Delegates to Bitmap.RotateFlip, which changes the bitmap in place; the ref is not
        /// reassigned.
        /// </summary>
        public static void RotateFlip(ref System.Drawing.Bitmap bitmap, System.Drawing.RotateFlipType type)
        {
            bitmap.RotateFlip(type);
        }

        /// <summary>
        /// Redraws the bitmap into a 24-bit RGB bitmap of the same pixel size, which also removes
        /// any palette or alpha channel, then replaces the caller's bitmap.
        /// </summary>
        public static void CopyToRgb24(ref System.Drawing.Bitmap bitmap)
        {
            System.Drawing.Bitmap copy = new System.Drawing.Bitmap(bitmap.Width, bitmap.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(copy);

            try
            {
                System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
                graphics.DrawImage(bitmap, bounds);
            }

            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }

            // Dispose-then-clone order matches ResizeBilinear; the ref is null if CloneBitmap
            // fails before creating its copy.
            bitmap.Dispose();
            bitmap = CloneBitmap(copy);
            copy.Dispose();
        }

        /// <summary>
        /// Replaces every pixel with its weighted luminance in all three channels; this loop is row
        /// by row, unlike the column-by-column loops above.
        /// </summary>
        public static void ToGrayscale(ref System.Drawing.Bitmap bitmap)
        {
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    System.Drawing.Color color = bitmap.GetPixel(x, y);
                    // The weights sum to 1. Example: (200, 100, 50) gives 59.8 + 58.7 + 5.7 =
                    // 124.2, truncated to 124.
                    byte gray = (byte)(0.299 * color.R + 0.587 * color.G + 0.114 * color.B);
                    bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(gray, gray, gray));
                }
            }
        }

        /// <summary>
        /// Converts the bitmap to a 1-bit black/white or 8-bit greyscale palettized bitmap by
        /// blitting it into a DIB section that carries the required palette. The caller's bitmap is
        /// not disposed; the returned bitmap is new.
        /// </summary>
        public static System.Drawing.Bitmap ConvertToIndexed(System.Drawing.Bitmap bitmap, int bitsPerPixel)
        {
            // Only 1 and 8 bits per pixel are accepted; any other value throws before any GDI
            // handle is created.
            if (bitsPerPixel != 1 && bitsPerPixel != 8)
            {
                throw new System.ArgumentException(Custom.CeScannerAPI.ScannerCardData.ScannerCardDataPoint.DecodePointString(2, 846030223, null), Custom.CeScannerAPI.ScannerCardData.DecodeString(27, null, 46463695, 1));
            }

            int width = bitmap.Width;
            int height = bitmap.Height;
            // GetHbitmap makes a GDI bitmap handle from the source; it is selected into a memory
            // DC below so BitBlt can read from it.
            System.IntPtr sourceHandle = bitmap.GetHbitmap();
            GdiBitmapOps.BitmapInfoHeader info = default(GdiBitmapOps.BitmapInfoHeader);
            // The header is bottom-up with one plane and no compression; Size is the 40-byte
            // header alone, with the palette following it in the same struct.
            info.Size = 40u;
            info.Width = width;
            info.Height = height;
            info.Planes = 1;
            info.BitCount = (short)bitsPerPixel;
            info.Compression = BiRgb;
            // Width is rounded up to a multiple of 8 and multiplied by the height, then divided by
            // 8. Example: width 10 and height 4 give 16 * 4 / 8 = 8.
            info.ImageSize = (uint)(((width + 7) & 4294967288L) * height / 8L);
            info.XPelsPerMeter = 1000000;
            info.YPelsPerMeter = 1000000;
            // 1 bit gives 2 palette colours and 8 bits gives 256, which fills the inline palette
            // exactly.
            uint colorCount = 1u << bitsPerPixel;
            info.ClrUsed = colorCount;
            info.ClrImportant = colorCount;
            info.Palette = new uint[256];

            // The 1-bit palette is black at index 0 and white at index 1; the 8-bit palette is a
            // grey ramp where index i holds (i, i, i).
            if (bitsPerPixel == 1)
            {
                info.Palette[0] = PackRgbQuad(0, 0, 0);
                info.Palette[1] = PackRgbQuad(255, 255, 255);
            }

            else
            {
                for (int i = 0; i < colorCount; i++)
                {
                    info.Palette[i] = PackRgbQuad(i, i, i);
                }
            }

            System.IntPtr bits;
            // No device context is passed; the palette in the header defines the DIB's colours,
            // and bits receives a pointer to its pixel memory.
            System.IntPtr targetHandle = CreateDIBSection(System.IntPtr.Zero, ref info, DibRgbColors, out bits, System.IntPtr.Zero, 0u);
            System.IntPtr screenDc = GetDC(System.IntPtr.Zero);
            System.IntPtr sourceDc = CreateCompatibleDC(screenDc);
            SelectObject(sourceDc, sourceHandle);
            System.IntPtr targetDc = CreateCompatibleDC(screenDc);
            SelectObject(targetDc, targetHandle);
            // Both bitmaps are selected into memory DCs made compatible with the screen DC, and
            // the copy maps each source colour onto the target palette during the blit.
            BitBlt(targetDc, 0, 0, width, height, sourceDc, 0, 0, SrcCopy);
            // The managed result is created from the target handle before any handle or DC is
            // released below.
            System.Drawing.Bitmap result = System.Drawing.Image.FromHbitmap(targetHandle);
            // Cleans up in reverse: both memory DCs, the screen DC, then both bitmap handles.
            DeleteDC(sourceDc);
            DeleteDC(targetDc);
            ReleaseDC(System.IntPtr.Zero, screenDc);
            DeleteObject(sourceHandle);
            DeleteObject(targetHandle);
            return result;
        }

        /// <summary>
        /// Floyd-Steinberg dithering to pure black and white, in place. Each pixel's luminance plus
        /// carried error is thresholded, and the difference is spread to unvisited neighbours: 7/16
        /// right, 5/16 below, 1/16 below-right and 3/16 below-left.
        /// </summary>
        public static void DitherFloydSteinberg(ref System.Drawing.Bitmap bitmap)
        {
            int threshold = 127;
            System.Drawing.Color white = System.Drawing.Color.FromArgb(255, 255, 255);
            System.Drawing.Color black = System.Drawing.Color.FromArgb(0, 0, 0);
            System.Drawing.Color color = white;
            double value;
            double error;
            // Two row buffers of accumulated error: currentErrors for the row being processed and
            // nextErrors for the row below it.
            int[] currentErrors = new int[bitmap.Width];
            int[] nextErrors = new int[bitmap.Width];
            int i;

            for (i = 0; i < bitmap.Width; i++)
            {
                currentErrors[i] = 0;
                nextErrors[i] = 0;
            }

            for (int y = 0; y < bitmap.Height; y++)
            {
                // At the start of each row the buffered errors for this row move into
                // currentErrors and nextErrors is cleared for the following row.
                for (int j = 0; j < bitmap.Width; j++)
                {
                    currentErrors[j] = nextErrors[j];
                    nextErrors[j] = 0;
                }

                for (int x = 0; x < bitmap.Width; x++)
                {
                    color = bitmap.GetPixel(x, y);
                    byte gray = (byte)(0.299 * color.R + 0.587 * color.G + 0.114 * color.B);

                    // Luminance plus error is clamped to 0..255 before thresholding.
                    if (gray + currentErrors[x] >= 255)
                    {
                        value = 255;
                    }

                    else if (gray + currentErrors[x] < 0)
                    {
                        value = 0;
                    }

                    else
                    {
                        value = gray + currentErrors[x];
                    }

                    // Values above 127 become white with a negative error (value - 255), and the
                    // rest become black with a positive error equal to the value. Example: value
                    // 100 becomes black with error 100, and value 200 becomes white with error
                    // -55.
                    if (value > threshold)
                    {
                        color = white;
                        if (value < 255)
                        {
                            error = value - 255;
                        }
                        else
                        {
                            error = 0;
                        }
                    }

                    else
                    {
                        color = black;
                        error = value;
                    }

                    bitmap.SetPixel(x, y, color);
                    // Each share is truncated to int. With error 100 the right neighbour gets 43,
                    // the pixel below 31, below-right 6 and below-left 18.
                    if (x < bitmap.Width - 1)
                    {
                        currentErrors[x + 1] = currentErrors[x + 1] + (int)(error * 0.4375);
                    }

                    if (y < bitmap.Height - 1)
                    {
                        // Shares for the row below go into nextErrors, which is copied into
                        // currentErrors when the next row starts.
                        nextErrors[x] = nextErrors[x] + (int)(error * 0.3125);
                        if (x < bitmap.Width - 1)
                        {
                            nextErrors[x + 1] = nextErrors[x + 1] + (int)(error * 0.0625);
                        }
                    }

                    // The below-left share is added whenever x > 0, including on the last row,
                    // where nextErrors is never read again.
                    if (x > 0)
                    {
                        nextErrors[x - 1] = nextErrors[x - 1] + (int)(error * 0.1875);
                    }
                }
            }
        }

        /// <summary>
        /// Decodes any image stream GDI+ understands from the byte array. The cast throws if the
        /// decoded image is not a Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap BitmapFromBytes(byte[] data)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
            // The stream is not disposed here because GDI+ needs the stream to stay open for the
            // lifetime of an image loaded from it.
            return (System.Drawing.Bitmap)System.Drawing.Image.FromStream(stream);
        }

        /// <summary>
        /// Encodes the bitmap in the given format into memory and returns a copy of the encoded
        /// bytes; the stream is disposed even if Save throws.
        /// </summary>
        public static byte[] BitmapToBytes(System.Drawing.Bitmap bitmap, System.Drawing.Imaging.ImageFormat format)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            try
            {
                bitmap.Save(stream, format);
                return stream.ToArray();
            }

            finally
            {

                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds a 24-bit greyscale bitmap from a row-major buffer of width * height bytes, with
        /// each byte inverted so 0 becomes white and 255 becomes black.
        /// </summary>
        public static System.Drawing.Bitmap BitmapFromRawGray(byte[] data, int width, int height)
        {
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            int y = 0;
            while (y < height)
            {
                int x = 0;
                while (x < width)
                {
                    // Pixel (x, y) is read from index y * width + x; for example, with width 4,
                    // pixel (1, 2) reads index 9. A buffer shorter than width * height throws.
                    byte gray = (byte)(255 - data[(y * width) + x]);
                    bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(gray, gray, gray));
                    x++;
                }

                y++;
            }

            return bitmap;
        }

        /// <summary>
        /// Same layout and inversion as BitmapFromRawGray, but entries may be null.
        /// </summary>
        public static System.Drawing.Bitmap BitmapFromNullableBytes(byte?[] data, int width, int height)
        {
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            {
                int y = 0;
                while (y < height)
                {
                    int x = 0;
                    while (x < width)
                    {
                        // A null entry is treated as 0, which becomes white after the inversion
                        // below.
                        byte? value = data[(y * width) + x];
                        byte gray;
                        if (value.HasValue)
                        {
                            gray = value.Value;
                        }

                        else
                        {
                            gray = 0;
                        }

                        gray = (byte)(255 - gray);
                        bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(gray, gray, gray));
                        x++;
                    }

                    y++;
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Returns a new bitmap with the same pixel size and resolution as the source, drawn
        /// through Graphics; indexed formats become 24-bit RGB. Any exception is swallowed, so the
        /// result can be null.
        /// </summary>
        public static System.Drawing.Bitmap CloneBitmap(System.Drawing.Bitmap source)
        {
            System.Drawing.Bitmap copy = null;
            try
            {
                bool lockTaken = false;
                try
                {
                    // Holds the source's monitor while reading it, so this copy is serialized with
                    // other code that locks the same bitmap object; the lock is released only if
                    // it was taken.
                    System.Threading.Monitor.Enter(source, ref lockTaken);
                    System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(0, 0, source.Width, source.Height);
                    System.Drawing.Imaging.PixelFormat format = source.PixelFormat;

                    // Indexed formats are replaced because Graphics.FromImage cannot draw onto an
                    // indexed bitmap.
                    if ((format & System.Drawing.Imaging.PixelFormat.Indexed) != 0)
                    {
                        format = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                    }

                    copy = new System.Drawing.Bitmap(bounds.Width, bounds.Height, format);
                    System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(copy);
                    graphics.DrawImage(source, bounds);
                    graphics.Dispose();
                    // The resolution is copied after drawing so the copy reports the same DPI as
                    // the source.
                    copy.SetResolution(source.HorizontalResolution, source.VerticalResolution);
                }

                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(source);
                    }
                }

            }

            catch (System.Exception)
            {
            }

            // The result is null when the failure happened before the new bitmap was created.
            return copy;
        }

        /// <summary>
        /// Returns a 24-bit RGB copy that keeps the source's resolution.
        /// </summary>
        public static System.Drawing.Bitmap CloneWithDpi(System.Drawing.Bitmap source)
        {
            // Non-24-bit sources are redrawn directly here, and exceptions on this path reach the
            // caller.
            if (source.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb)
            {
                System.Drawing.Bitmap copy = new System.Drawing.Bitmap(source.Width, source.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(copy);

                try
                {
                    System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(0, 0, source.Width, source.Height);
                    graphics.DrawImage(source, bounds);
                }

                finally
                {
                    if (graphics != null)
                    {
                        graphics.Dispose();
                    }
                }

                copy.SetResolution(source.HorizontalResolution, source.VerticalResolution);
                return copy;
            }

            else
            {
                // Sources already in 24-bit RGB go through CloneBitmap, which swallows exceptions
                // and can return null.
                return CloneBitmap(source);
            }
        }

        /// <summary>
        /// Counts light samples in a square window around (centerX, centerY) of a raw pixel buffer
        /// and returns true only when exactly one sample is light. Rows and columns run from center
        /// - radius up to center + radius - 1, so radius 2 at (10, 10) covers rows and columns
        /// 8..11, which is 16 samples.
        /// </summary>
        public static bool MatchesTemplate(byte[] buffer, int length, int centerX, int centerY, int maxX, int maxY, int stride, int bytesPerPixel, int radius, byte threshold = 127)
        {
            int matches = 0;
            int row = centerY - radius;

            // Rows outside 0..maxY and columns outside 0..maxX are skipped, so near the edges
            // fewer samples are counted; radius 0 samples nothing and returns false.
            while (row < centerY + radius)
            {
                if (row >= 0 && row <= maxY)
                {
                    int rowOffset = row * stride;
                    int column = centerX - radius;
                    while (column < centerX + radius)
                    {
                        if (column >= 0 && column <= maxX)
                        {
                            // Only the first byte of each pixel is tested, at row * stride +
                            // column * bytesPerPixel; indexes outside 0..length-1 are skipped.
                            int index = rowOffset + (column * bytesPerPixel);
                            if (index < length)
                            {
                                if (index >= 0)
                                {
                                    if (IsLight(buffer[index], threshold))
                                    {
                                        matches++;
                                    }
                                }
                            }
                        }

                        column++;
                    }
                }

                row = row + 1;
            }

            // Zero light samples and two or more light samples both return false.
            if (matches == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A value is light when it is at least the threshold; with the default 127, a value of 127
        /// is light and 126 is dark, and threshold 0 makes every value light.
        /// </summary>
        public static bool IsLight(byte value, byte threshold = 127)
        {
            if (value < threshold)
            {
                return false;

            }

            else
            {
                return true;
            }
        }

        /// <summary>
        /// Exact complement of IsLight for the same threshold: true only when the value is below
        /// it.
        /// </summary>
        public static bool IsDark(byte value, byte threshold = 127)
        {
            return !IsLight(value, threshold);
        }

        /// <summary>
        /// Fixed lower and upper bounds of an 8-bit channel value: 0 here and 255 in MaxChannel.
        /// </summary>
        public static byte MinChannel()
        {
            return 0;
        }

        public static byte MaxChannel()
        {

            return 255;
        }
    }
}
