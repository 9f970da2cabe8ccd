/*
 * Prepares and measures images held as bitmaps or as byte arrays where a zero byte counts as dark.
 * RotateBitmap can first stretch the image a little and rescale it by the ratio of two resolution
 * reads, then draws it rotated about the centre of a new square canvas. FindEdge walks rows or
 * columns from either end until both halves of a line have met a dark byte, giving an edge
 * position and a slope. The four Find*Edge wrappers choose the direction, and RotationWorker
 * stores their results in a shared ReaderOptions region and its own angle fields. ScanSettings is
 * a property bag whose frame list exists only after ResetFrames runs.
 */
namespace App.DeviceSetup
{
    using System;
    using System.Drawing;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing.Drawing2D;
    using System.Runtime;
    using System.Threading;

    internal sealed partial class ImageTransforms
    {
        public const int RotationQuarter = 0x01;
        public const int RotationNone = 0x00;
        public static int ProcessedCount;
        /// <summary>
        /// Delegate slots whose types match the signatures of CompareInts, CompareIntsAlternate and
        /// ComparePoints.
        /// </summary>
        private static Comparison<int> intComparison;
        private static Comparison<int> secondaryIntComparison;
        private static Comparison<Point> pointComparison;

        public ImageTransforms()
        {
        }

        public static void TransformRegion(ref ImageData image, ReaderOptions options, int x, int y)
        {
        }

        public static void FilterRegion(ref ImageData image, ReaderOptions options, int x, int y)
        {
        }

        /// <summary>
        /// Builds a fresh ImageData and lets its Wrap method take the bitmap, so callers get an
        /// ImageData in one call.
        /// </summary>
        public static ImageData WrapBitmap(Bitmap bitmap)
        {
            ImageData data = new ImageData();
            data.Wrap(bitmap);
            return data;
        }

        /// <summary>
        /// Runs the optional stretch step, then the optional resolution step, then the rotation,
        /// each working on the result of the one before; the returned bitmap is always a new square
        /// one and is owned by the caller.
        /// </summary>
        public static Bitmap RotateBitmap(Bitmap image, double angle, bool stretch, bool matchResolution)
        {
            if (stretch)
            {
                // The new bitmap's height argument is a dimension read from the source times
                // 1.016, truncated to int; for example 1000 becomes 1016.
                int stretchedHeight = (int)(Nini.Ini.IniDocument.GetImageDimension<Image>(image, '͓', 774) * 1.016);
                Bitmap stretched = new Bitmap(Nini.Ini.IniDocument.GetImageDimension<Image>(image, 'ĝ', 329), stretchedHeight, Nini.Ini.IniSectionCollection.GetPixelFormat<Image>(image, 'Ä', 162));
                using (Graphics graphics = Custom.CeScannerAPI.CeScannerAPIException.CreateGraphics<Image>(stretched, 'ʒ', 724))
                {
                    // Nearest-neighbour sampling copies source pixels without blending, so a
                    // dark/light image gains no in-between shades when resized.
                    Custom.CeScannerAPI.ScannerCardData.SetInterpolationMode<Graphics>(graphics, InterpolationMode.NearestNeighbor, 961, 'υ');
                    Custom.CeScannerAPI.ScannerCardData.ScannerCardDataPoint.DrawImage<Image, Graphics>(graphics, image, 0, 0, Nini.Ini.IniDocument.GetImageDimension<Image>(image, 'ɼ', 552), stretchedHeight, 'ɤ', 579);
                }
                Nini.Ini.IniSectionCollection.SetResolution<Bitmap>(stretched, Nini.Ini.IniSectionCollection.GetImageResolution<Image>(image, 211, 237), Nini.Ini.IniSectionCollection.GetImageResolution<Image>(image, 118, 73), 240, 227);
                Custom.CeScannerAPI.ScannerCardData.ScannerCardDataPoint.DisposeImage<Image>(image, 66, 39);
                // From here on the local variable refers to a clone of the stretched bitmap; the
                // temporary is disposed right after, and the clone is disposed at the end of the
                // method.
                image = GdiBitmapOps.CloneBitmap(stretched);
                stretched.Dispose();
            }
            if (matchResolution)
            {
                // The product is taken before the division, and the result is truncated; for
                // example 1000 * 300 / 200 gives a new height of 1500.
                int scaledHeight = (int)(Nini.Ini.IniDocument.GetImageDimension<Image>(image, 'Ί', 991) * Nini.Ini.IniSectionCollection.GetImageResolution<Image>(image, 233, 215) / Nini.Ini.IniSectionCollection.GetImageResolution<Image>(image, 606, 609));
                Bitmap scaled = new Bitmap(Nini.Ini.IniDocument.GetImageDimension<Image>(image, 'ø', 172), scaledHeight, Nini.Ini.IniSectionCollection.GetPixelFormat<Image>(image, 'ɸ', 542));
                using (Graphics graphics = Custom.CeScannerAPI.CeScannerAPIException.CreateGraphics<Image>(scaled, '\u0089', 207))
                {
                    Custom.CeScannerAPI.ScannerCardData.SetInterpolationMode<Graphics>(graphics, InterpolationMode.NearestNeighbor, 735, '˛');
                    Custom.CeScannerAPI.ScannerCardData.ScannerCardDataPoint.DrawImage<Image, Graphics>(graphics, image, 0, 0, Nini.Ini.IniDocument.GetImageDimension<Image>(image, 'Ϡ', 948), scaledHeight, '\u0019', 62);
                }
                Nini.Ini.IniSectionCollection.SetResolution<Bitmap>(scaled, Nini.Ini.IniSectionCollection.GetImageResolution<Image>(image, 590, 624), Nini.Ini.IniSectionCollection.GetImageResolution<Image>(image, 392, 438), 156, 143);
                Custom.CeScannerAPI.ScannerCardData.ScannerCardDataPoint.DisposeImage<Image>(image, 470, 435);
                image = GdiBitmapOps.CloneBitmap(scaled);
                scaled.Dispose();
            }
            // The canvas is square, and its side is the truncated square root of the sum of two
            // products of the image's dimension reads, so the source can be drawn centred in it at
            // any angle.
            int width = (int)Math.Sqrt(Nini.Ini.IniDocument.GetImageDimension<Image>(image, 'Χ', 1011) * Nini.Ini.IniDocument.GetImageDimension<Image>(image, 'ǝ', 393) + Nini.Ini.IniDocument.GetImageDimension<Image>(image, 'Ę', 333) * Nini.Ini.IniDocument.GetImageDimension<Image>(image, 'Ģ', 375));
            int height = width;
            Bitmap rotated = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(rotated))
            {
                float degrees = (float)angle;
                // Negative angles are brought into range by whole turns, for example -90 becomes
                // 270; angles of 360 or more are passed on unchanged.
                while (degrees < 0f)
                {
                    degrees += 360f;
                }
                // Moving the origin to the canvas centre, rotating and moving back makes the
                // rotation turn about the centre rather than the top-left corner.
                graphics.TranslateTransform(rotated.Width / 2, rotated.Height / 2);
                graphics.RotateTransform(degrees);
                graphics.TranslateTransform(-rotated.Width / 2, -rotated.Height / 2);
                // The offsets centre the source on the canvas; when the source is larger in a
                // direction the offset is negative and that part is clipped.
                graphics.DrawImage(image, (width - image.Width) / 2, (height - image.Height) / 2, image.Width, image.Height);
            }
            // Only the clones made above are owned here and disposed; when neither step ran, this
            // variable is still the caller's bitmap and is left alone.
            if (stretch || matchResolution)
            {
                image.Dispose();
            }
            return rotated;
        }

        /// <summary>
        /// Counts pixels in a width-by-height window placed at the region's top-left corner plus
        /// the offsets, and reports whether the dark share is above the threshold percent; both
        /// counts are reset and then handed back to the caller by ref.
        /// </summary>
        private static bool HasEnoughDarkPixels(ImageData image, byte[] pixels, ScanSettings2.ScanRegion region, int width, int height, int offsetX, int offsetY, ref int darkCount, ref int totalCount, int thresholdPercent)
        {
            int left = region.Left;
            int top = region.Top;
            top += offsetY;
            left += offsetX;
            darkCount = 0;
            totalCount = 0;
            for (int y = top; y < top + height; y++)
            {
                for (int x = left; x < left + width; x++)
                {
                    // Pixels whose x or y is zero or negative are skipped and left out of
                    // totalCount as well as darkCount.
                    if (x <= 0 || y <= 0)
                    {
                        continue;
                    }
                    totalCount++;
                    // The index uses the ImageData's width as the row length of the separate
                    // pixels array.
                    if (pixels[y * image.Width + x] == 0)
                    {
                        darkCount++;
                    }
                }
            }
            // Integer percent, truncated: 30 dark of 200 gives 15, which passes a threshold of 10
            // but not one of 15.
            return darkCount * 100 / totalCount > thresholdPercent;
        }

        /// <summary>
        /// Top scans rows from the first one; the bottom, left and right wrappers below pick the
        /// last row, the first column and the last column.
        /// </summary>
        public static int FindTopEdge(bool a, ImageData image, ref double angle)
        {
            return FindEdge(image, true, false, ref angle);
        }

        public static int FindBottomEdge(bool a, ImageData image, ref double angle)
        {
            return FindEdge(image, true, true, ref angle);
        }

        public static int FindLeftEdge(bool a, ImageData image, ref double angle)
        {
            return FindEdge(image, false, false, ref angle);
        }

        public static int FindRightEdge(bool a, ImageData image, ref double angle)
        {
            return FindEdge(image, false, true, ref angle);
        }

        // First line (row when rows, else column) holding a dark byte, scanned from the start or the end
        // (then the line after it); angle: the edge's slope in degrees, from where it is met in each half.
        private static int FindEdge(ImageData image, bool rows, bool fromEnd, ref double angle)
        {
            int lines = rows ? image.Height : image.Width;
            int span = rows ? image.Width : image.Height;
            // One slot for each half of a line: the first line where the left or upper half, and
            // the right or lower half, met a dark byte.
            int[] met = new int[] { -1, -1 };
            int edge = -1;
            // Stops once both halves have been met, so the angle uses the first line found for
            // each half.
            for (int n = 0; n < lines && (met[0] < 0 || met[1] < 0); n++)
            {
                int line = fromEnd ? lines - 1 - n : n;
                for (int i = 0; i < span; i++)
                {
                    int index = rows ? line * image.Width + i : i * image.Width + line;
                    // i * 2 / span puts i in half 0 or 1; with span 100, i from 0 to 49 goes to 0
                    // and 50 to 99 goes to 1.
                    if (image.Bytes[index] == 0 && met[i * 2 / span] < 0)
                    {
                        met[i * 2 / span] = line;
                        if (edge < 0)
                        {
                            edge = line;
                        }
                    }
                }
            }
            if (met[0] >= 0 && met[1] >= 0)
            {
                // For example met = {10, 14} with span 200 gives atan2(4, 100), about 2.29
                // degrees; when either half never met a dark byte the caller's angle stays as it
                // was.
                angle = Math.Atan2(met[1] - met[0], span / 2.0) * 180.0 / Math.PI;
            }
            if (edge < 0)
            {
                // With no dark byte at all, the start scan gives 0 and the end scan gives the full
                // count of lines.
                return fromEnd ? lines : 0;
            }
            // From the end, one is added so the result is an exclusive bound: a last dark row at
            // 90 gives 91.
            return fromEnd ? edge + 1 : edge;
        }

        /// <summary>
        /// Three-way comparison for ascending order: -1, 0 or 1.
        /// </summary>
        private static int CompareInts(int a, int b)
        {
            if (a == b)
            {
                return 0;
            }
            if (a < b)
            {
                return -1;
            }
            if (a > b)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Same result as CompareInts for every pair of inputs.
        /// </summary>
        private static int CompareIntsAlternate(int a, int b)
        {
            if (a == b)
            {
                return 0;
            }
            if (a < b)
            {
                return -1;
            }
            if (a > b)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// When the two GetPointAxis reads differ and a's read is lower, the result is -1; all
        /// other cases fall through to the X test, which gives 1 only when a.X is larger and 0
        /// otherwise.
        /// </summary>
        private static int ComparePoints(Point a, Point b)
        {
            if (Custom.CeScannerAPI.CeScannerAPIException.GetPointAxis(ref a, 'Û', 219) != Custom.CeScannerAPI.CeScannerAPIException.GetPointAxis(ref b, 'Í', 205))
            {
                if (Custom.CeScannerAPI.CeScannerAPIException.GetPointAxis(ref a, 'Ϩ', 1000) < Custom.CeScannerAPI.CeScannerAPIException.GetPointAxis(ref b, 'ε', 949))
                {
                    return -1;
                }
            }
            if (a.X > b.X)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Holds the region that the edge finders write into and the image they scan;
        /// RotationWorker reads both through Context.
        /// </summary>
        private sealed class RotationState
        {
            public ReaderOptions Region;
            public ImageData Canvas;

            public RotationState()
            {
            }
        }

        /// <summary>
        /// Context, with its Region and Canvas, must be set before any Update method is called;
        /// each method writes a different edge of the region and a different angle field, so calls
        /// do not overwrite one another's results.
        /// </summary>
        private sealed class RotationWorker
        {
            public RotationState Context;
            public double TopAngle;
            public double BottomAngle;
            public double RightAngle;
            public double LeftAngle;

            public RotationWorker()
            {
            }

            /// <summary>
            /// TopAngle keeps its earlier value when the top edge is not met in both halves, since
            /// FindEdge only assigns the angle in that case.
            /// </summary>
            public void UpdateTop()
            {
                Context.Region.Top = ImageTransforms.FindTopEdge(false, Context.Canvas, ref TopAngle);
            }

            public void UpdateBottom()
            {
                Context.Region.Bottom = ImageTransforms.FindBottomEdge(false, Context.Canvas, ref BottomAngle);
            }

            public void UpdateRight()
            {
                Context.Region.Right = ImageTransforms.FindRightEdge(false, Context.Canvas, ref RightAngle);
            }

            public void UpdateLeft()
            {
                Context.Region.Left = ImageTransforms.FindLeftEdge(false, Context.Canvas, ref LeftAngle);
            }
        }
    }

    internal sealed class ScanSettings
    {
        /// <summary>
        /// Null until ResetFrames runs; GetFrameCount reads it without a check, so ResetFrames has
        /// to come first.
        /// </summary>
        private System.Collections.Generic.List<ScanSettings2> frames;
        private HoughTransform houghTransform;
        private static SynchronizedSlot syncSlot;
        private Custom.CeScannerAPI.CeScannerAPI.CardOrientation[] orientations;
        private bool isEnabled;
        private int columns;
        private int height;
        private int leftMargin;
        private int topMargin;
        private bool isInverted;
        private int threshold;
        private bool isFlipped;
        private int depth;
        private bool isReversed;
        private bool isRotated;
        private bool isCompleted;
        private int tolerance;
        private int width;
        private int rows;

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
            }
        }

        public int Columns
        {
            get
            {
                return columns;
            }
            set
            {
                columns = value;
            }
        }

        public int Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }

        public int LeftMargin
        {
            get
            {
                return leftMargin;
            }
            set
            {
                leftMargin = value;
            }
        }

        public int TopMargin
        {
            get
            {
                return topMargin;
            }
            set
            {
                topMargin = value;
            }
        }

        public bool IsInverted
        {
            get
            {
                return isInverted;
            }
            set
            {
                isInverted = value;
            }
        }

        public int Threshold
        {
            get
            {
                return threshold;
            }
            set
            {
                threshold = value;
            }
        }

        public bool IsFlipped
        {
            get
            {
                return isFlipped;
            }
            set
            {
                isFlipped = value;
            }
        }

        public int Depth
        {
            get
            {
                return depth;
            }
            set
            {
                depth = value;
            }
        }

        public bool IsReversed
        {
            get
            {
                return isReversed;
            }
            set
            {
                isReversed = value;
            }
        }

        public bool IsRotated
        {
            get
            {
                return isRotated;
            }
            set
            {
                isRotated = value;
            }
        }

        public bool IsCompleted
        {
            get
            {
                return isCompleted;
            }
            set
            {
                isCompleted = value;
            }
        }

        public int Tolerance
        {
            get
            {
                return tolerance;
            }
            set
            {
                tolerance = value;
            }
        }

        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        public int Rows
        {
            get
            {
                return rows;
            }
            set
            {
                rows = value;
            }
        }

        /// <summary>
        /// Stores the caller's array reference itself, so later changes the caller makes to its
        /// elements are seen here.
        /// </summary>
        public void SetOrientations(Custom.CeScannerAPI.CeScannerAPI.CardOrientation[] cardOrientations)
        {
            orientations = cardOrientations;
        }

        /// <summary>
        /// Goes through the Tolerance property rather than the field, so it sets the same value the
        /// property returns.
        /// </summary>
        public void SetTolerance(int tolerance)
        {
            Tolerance = tolerance;
        }

        /// <summary>
        /// Replaces any earlier list with an empty one, so the count starts again at zero.
        /// </summary>
        public void ResetFrames()
        {
            frames = new System.Collections.Generic.List<ScanSettings2>();
        }

        public int GetFrameCount()
        {
            return frames.Count;
        }

        static ScanSettings()
        {
        }

        /// <summary>
        /// Groups a bitmap, an object array and the owning ScanSettings; Image starts as null until
        /// it is set.
        /// </summary>
        private sealed class ImageHolder
        {
            public Bitmap Image = null;
            public object[] Items;
            public ScanSettings Owner;

            public ImageHolder()
            {
            }
        }
    }
}
