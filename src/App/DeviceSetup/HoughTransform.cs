/*
 * Estimates page skew and crops scanned bitmaps. EstimateSkew runs CollectEdgePoints, which finds
 * the outermost dark pixel from each end of sampled rows and/or columns. BuildAccumulator then
 * votes those points into a distance-by-angle grid, using the tables the constructor fills.
 * FindPeakLines keeps the local maxima above half the top vote count, and ComputeSkewAngle
 * averages how far they sit from the nearest multiple of 90 degrees. The constructor needs a
 * positive step count, because it sizes the tables and angleCount that voting depends on.
 * CropBitmap runs four edge searches into a shared ProjectionTracker and cuts the bitmap to the
 * found box plus a margin, while BinarizeBitmap and FillBackground edit pixels in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
namespace App.DeviceSetup
{
    internal sealed partial class HoughTransform
    {
        /// <summary>
        /// Per-angle-index factors filled by the constructor; BuildAccumulator multiplies a point's
        /// centred x by cosTable[m] and its y by sinTable[m] to get its distance for angle index m.
        /// </summary>
        private double[] cosTable;
        private double[] sinTable;
        /// <summary>
        /// Number of angle indexes, 180 times stepsPerDegree; it stays zero when the constructor
        /// gets a non-positive step count, and then BuildAccumulator's angle loop never runs.
        /// </summary>
        private double angleCount;
        /// <summary>
        /// Static, so every instance shares one grid; each BuildAccumulator call replaces it with a
        /// new zeroed array of distances times angles cells and returns this shared array.
        /// </summary>
        private static int[] accumulator;

        private double half = ScannerDefaults.Half;
        private int stepsPerDegree = ScannerDefaults.StepsPerDegree;
        private int retryLimit = ScannerDefaults.MaxRetries;
        /// <summary>
        /// Degrees per angle index; FindPeakLines turns an index back into degrees as index times
        /// angleStep.
        /// </summary>
        private double angleStep = 1.0;

        /// <summary>
        /// Builds tables for angles from 0 up to but not including 180 degrees in steps of
        /// 1/degreeSteps. Example: degreeSteps 4 gives angleStep 0.25 and angleCount 720, and index
        /// 6 maps to 1.5 degrees, which is converted to radians before both table entries are
        /// filled.
        /// </summary>
        public HoughTransform(int degreeSteps)
        {
            // A zero or negative value leaves both tables null and angleCount zero, and keeps the
            // default stepsPerDegree and angleStep of 1.0.
            if (degreeSteps > 0)
            {
                stepsPerDegree = degreeSteps;
                angleStep = 1.0 / stepsPerDegree;
                angleCount = 180.0 * stepsPerDegree;
                cosTable = new double[(int)angleCount];
                sinTable = new double[(int)angleCount];
                for (int i = 0; i < (int)angleCount; i++)
                {
                    double radians = angleStep * i * Math.PI / 180.0;
                    cosTable[i] = Custom.CeScannerAPI.ScannerCardData.ScannerCardDataPoint.ComputeMathValue(radians, 'Č', 344);
                    sinTable[i] = Custom.CeScannerAPI.ScannerCardData.ScannerCardDataPoint.ComputeMathValue(radians, 'Ȟ', 587);
                }
            }
        }

        /// <summary>
        /// Tests whether row 0 is nearly all dark and row 1 nearly all light. If so, it zeroes the
        /// first three bytes of every pixel in row 0 and writes the buffer back. Returns true only
        /// when that write happened; the bitmap is edited in place, not replaced.
        /// </summary>
        public bool BinarizeBitmap(ref Bitmap image)
        {
            int topRowDark = 0;
            int secondRowLight = 0;
            bool result = false;
            BitmapData bitmapData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadWrite, image.PixelFormat);
            // Only the first byte of each pixel is tested below; a pixel counts as dark when
            // IsLight with threshold 127 returns false.
            int bytesPerPixel = Image.GetPixelFormatSize(image.PixelFormat) / 8;
            int length = bitmapData.Stride * image.Height;
            IntPtr scan = bitmapData.Scan0;
            byte[] pixels = new byte[length];
            Marshal.Copy(scan, pixels, 0, pixels.Length);
            int stride = bitmapData.Stride;
            // Only rows 0 and 1 are examined; j steps through the full stride in pixel-sized
            // steps.
            for (int i = 0; i < 2; i++)
            {
                int offset = i * stride;
                for (int j = 0; j < stride; j += bytesPerPixel)
                {
                    byte value = pixels[offset + j];
                    if (i == 0)
                    {
                        if (!GdiBitmapOps.IsLight(value, 127))
                        {
                            topRowDark++;
                        }
                    }
                    else if (GdiBitmapOps.IsLight(value, 127))
                    {
                        secondRowLight++;
                    }
                }
            }
            // The integer division happens before the float conversion, so the percentage is
            // truncated: width 1000 with 995 dark pixels gives 99 and passes, while 989 gives 98
            // and fails.
            float topRowDarkPercent = 100 * topRowDark / image.Width;
            float secondRowLightPercent = 100 * secondRowLight / image.Width;
            if (topRowDarkPercent >= 99f && secondRowLightPercent >= 99f)
            {
                // Only row 0 is changed; all rows below keep their pixels.
                for (int j = 0; j < stride; j += bytesPerPixel)
                {
                    pixels[j] = 0;
                    pixels[j + 1] = 0;
                    pixels[j + 2] = 0;
                }
                // The buffer is copied back only on this path; otherwise the locked data is
                // released unchanged.
                Marshal.Copy(pixels, 0, scan, pixels.Length);
                result = true;
            }
            image.UnlockBits(bitmapData);
            return result;
        }

        /// <summary>
        /// Paints a band from the top of the image down through height rows with the colour from
        /// GetBrushColor, overwriting what was there.
        /// </summary>
        public void FillBackground(ref Bitmap image, int height)
        {
            using (Graphics graphics = Graphics.FromImage(image))
            {
                using (SolidBrush solidBrush = new SolidBrush(Nini.Ini.IniItem.GetBrushColor(194, 158)))
                {
                    graphics.FillRectangle(solidBrush, new Rectangle(0, 0, image.Width, height));
                }
            }
        }

        /// <summary>
        /// Crops image to the content box found by four edge searches, widened by a margin, and
        /// replaces the ref image with the cropped clone. left and top return where the crop starts
        /// in the source, so callers can map coordinates back.
        /// </summary>
        public void CropBitmap(ref Bitmap image, ref int left, ref int top)
        {
            // The tracker is shared by the four actions below; each writes only its own edge and
            // angle fields, so they do not overwrite one another.
            ProjectionTracker tracker = new ProjectionTracker();
            tracker.Projection = ImageTransforms.WrapBitmap(image);
            tracker.topAngle = 0.0;
            tracker.bottomAngle = 0.0;
            tracker.leftAngle = 0.0;
            tracker.rightAngle = 0.0;
            tracker.left = 0;
            tracker.right = 0;
            tracker.top = 0;
            tracker.bottom = 0;
            Action[] actions = new Action[]
			{
				new Action(tracker.UpdateTop),
				new Action(tracker.UpdateBottom),
				new Action(tracker.UpdateRight),
				new Action(tracker.UpdateLeft)
			};
            // All four edges must be set before the margin step, which reads them right after this
            // call.
            Custom.CeScannerAPI.CeScannerAPIException.RunActionsInParallel(actions, '\u001d', 102);
            // The margin is size divided by ScaledOffsetZ; for example, width 1200 with a divisor
            // of 40 adds 30 pixels on each side before the edges are clamped to the image.
            int marginX = tracker.Projection.Width / ScaleSettings.ScaledOffsetZ;
            int marginY = tracker.Projection.Height / ScaleSettings.ScaledOffsetZ;
            tracker.left -= marginX;
            if (tracker.left < 0)
            {
                tracker.left = 0;
            }
            tracker.top -= marginY;
            if (tracker.top < 0)
            {
                tracker.top = 0;
            }
            tracker.right += marginX;
            if (tracker.right > tracker.Projection.Width)
            {
                tracker.right = tracker.Projection.Width;
            }
            tracker.bottom += marginY;
            if (tracker.bottom > tracker.Projection.Height)
            {
                tracker.bottom = tracker.Projection.Height;
            }
            // Resolution is read before Clone and applied to the result, so the cropped bitmap
            // keeps the source DPI.
            float dPIX = image.HorizontalResolution;
            float dPIY = image.VerticalResolution;
            Rectangle rect = new Rectangle(tracker.left, tracker.top, tracker.right - tracker.left, tracker.bottom - tracker.top);
            image = image.Clone(rect, image.PixelFormat);
            image.SetResolution(dPIX, dPIY);
            left = tracker.left;
            top = tracker.top;
        }

        /// <summary>
        /// Returns the vote-weighted skew in degrees, measured as deviation from the nearest
        /// multiple of 90, for the given scan mode. stepX and stepY set the sampling grid,
        /// tolerance and expectedAngle limit which angles may vote, and lineFactor thins the
        /// scanned rows or columns. Returns 0 when no peak carries votes.
        /// </summary>
        public float EstimateSkew(Bitmap image, int stepX, int stepY, int d, HoughTransform.ScanMode mode, int tolerance, double expectedAngle, int lineFactor)
        {
            float result = 0f;
            int width = image.Width;
            int height = image.Height;
            int angles = 0;
            int distances = 0;
            Point[] points = this.CollectEdgePoints(image, stepX, stepY, mode, lineFactor);
            int maxVotes = 0;
            int[] cells = this.BuildAccumulator(points, ref angles, ref distances, width, height, d, tolerance, expectedAngle, ref maxVotes);
            // A floor of 4 makes the peak threshold at least 2 votes. For example, a top cell with
            // 3 votes is raised to 4, which gives threshold 2.
            if (maxVotes < 4)
            {
                maxVotes = 4;
            }
            HoughTransform.ScanParameters[] peaks = FindPeakLines(maxVotes / 2, cells, angles, distances, width, height);
            result = ComputeSkewAngle(peaks, width, height);
            return result;
        }

        /// <summary>
        /// For each sampled row (Horizontal) and/or column (Vertical), records the first dark pixel
        /// found from each end. Returns the boundary points with duplicates removed and sorted by
        /// ComparePoints; Diagonal runs both passes.
        /// </summary>
        private Point[] CollectEdgePoints(Bitmap image, int stepX, int stepY, HoughTransform.ScanMode mode, int lineFactor)
        {
            List<Point> points = new List<Point>();
            BitmapData bitmapData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, image.PixelFormat);
            int bytesPerPixel = Image.GetPixelFormatSize(image.PixelFormat) / 8;
            byte[] pixels = new byte[bitmapData.Stride * image.Height];
            Marshal.Copy(bitmapData.Scan0, pixels, 0, pixels.Length);
            int stride = bitmapData.Stride;
            image.UnlockBits(bitmapData);
            if (mode == HoughTransform.ScanMode.Horizontal || mode == HoughTransform.ScanMode.Diagonal)
            {
                HoughTransform.ScanRun[] rowRuns = new HoughTransform.ScanRun[image.Height];
                for (int i = 0; i < image.Height; i++)
                {
                    rowRuns[i] = new HoughTransform.ScanRun();
                }
                // Rows are scanned every stepY*lineFactor but collected every stepY, so rows not
                // scanned keep an unset ScanRun and are dropped. Example: stepY 2 and lineFactor 3
                // scan rows 0, 6, 12, so collected rows 2 and 4 are skipped.
                for (int i = 0; i < image.Height; i += stepY * lineFactor)
                {
                    for (int j = 0; j < image.Width; j += stepX)
                    {
                        HoughTransform.ScanRun run = rowRuns[i];
                        // Reads the first byte of pixel (j, i).
                        byte value = pixels[stride * i + j * bytesPerPixel];
                        if (!GdiBitmapOps.IsLight(value, 127))
                        {
                            if (run.First == 16777215)
                            {
                                run.First = j;
                            }
                        }
                        // The same step also walks in from the right edge, so both ends of the row
                        // are searched together and the loop stops once each end has found a dark
                        // pixel.
                        int mirrored = image.Width - 1 - j;
                        value = pixels[stride * i + mirrored * bytesPerPixel];
                        if (!GdiBitmapOps.IsLight(value, 127))
                        {
                            if (run.Last == -1)
                            {
                                run.Last = mirrored;
                            }
                        }
                        rowRuns[i] = run;
                        if (run.Last != -1 && run.First != 16777215)
                        {
                            break;
                        }
                    }
                }
                for (int k = 0; k < image.Height; k += stepY)
                {
                    HoughTransform.ScanRun run = rowRuns[k];
                    // A row with no dark pixel found from either end is skipped. Because the left
                    // and right walks sample different columns when stepX exceeds 1, one end can
                    // be found alone; the other end then gets the opposite image border.
                    if (run.First == 16777215 && run.Last < 0)
                    {
                        continue;
                    }
                    if (run.First == 16777215)
                    {
                        run.First = 0;
                    }
                    if (run.Last < 0)
                    {
                        run.Last = image.Width - 1;
                    }
                    // Each kept row adds two points, its left and right boundary.
                    points.Add(new Point(run.First, k));
                    points.Add(new Point(run.Last, k));
                }
            }
            if (mode == HoughTransform.ScanMode.Vertical || mode == HoughTransform.ScanMode.Diagonal)
            {
                HoughTransform.ScanRun[] columnRuns = new HoughTransform.ScanRun[image.Width];
                for (int k = 0; k < image.Width; k++)
                {
                    columnRuns[k] = new HoughTransform.ScanRun();
                }
                // The column pass mirrors the row pass: every stepX*lineFactor columns are scanned
                // from top and bottom, and columns are collected every stepX.
                for (int l = 0; l < image.Width; l += stepX * lineFactor)
                {
                    for (int k = 0; k < image.Height; k += stepY)
                    {
                        HoughTransform.ScanRun run = columnRuns[l];
                        byte value = pixels[stride * k + l * bytesPerPixel];
                        if (!GdiBitmapOps.IsLight(value, 127))
                        {
                            if (run.First == 16777215)
                            {
                                run.First = k;
                            }
                        }
                        int mirrored = image.Height - 1 - k;
                        value = pixels[stride * mirrored + l * bytesPerPixel];
                        if (!GdiBitmapOps.IsLight(value, 127))
                        {
                            if (run.Last == -1)
                            {
                                run.Last = mirrored;
                            }
                        }
                        columnRuns[l] = run;
                        if (run.Last != -1 && run.First != 16777215)
                        {
                            break;
                        }
                    }
                }
                for (int k = 0; k < image.Width; k += stepX)
                {
                    HoughTransform.ScanRun run = columnRuns[k];
                    if (run.First == 16777215 && run.Last < 0)
                    {
                        continue;
                    }
                    if (run.First == 16777215)
                    {
                        run.First = 0;
                    }
                    if (run.Last < 0)
                    {
                        run.Last = image.Height - 1;
                    }
                    points.Add(new Point(k, run.First));
                    points.Add(new Point(k, run.Last));
                }
            }
            // Duplicates appear when both ends land on the same pixel or, in Diagonal mode, when
            // the row and column passes share a point.
            List<Point> uniquePoints = new List<Point>();
            foreach (Point current in points)
            {
                if (!uniquePoints.Contains(current))
                {
                    uniquePoints.Add(current);
                }
            }
            uniquePoints.Sort(new Comparison<Point>(HoughTransform.ComparePoints));
            // Debug output: when the logger's minimum level is at or above LevelFatal, a copy of
            // the image with each point marked by a red square is logged; the source image is not
            // drawn on.
            if (StatusLogger.MinimumLevel >= StatusLogger.LevelFatal)
            {
                Bitmap bitmap = GdiBitmapOps.CloneBitmap(image);
                Pen pen = new Pen(Color.Red, 3f);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    for (int m = 0; m < uniquePoints.Count; m++)
                    {
                        graphics.DrawRectangle(pen, uniquePoints[m].X, uniquePoints[m].Y, 1, 1);
                    }
                }
                StatusLogger.LogImage(StatusLogger.LevelAll, bitmap, Custom.CeScannerAPI.ScannerCardData.DecodeString(18, null, 46463888, 8));
                pen.Dispose();
                bitmap.Dispose();
            }
            Point[] result = uniquePoints.ToArray();
            return result;
        }

        /// <summary>
        /// Votes each point into a grid whose rows are distance offsets and whose columns are angle
        /// indexes. Returns the grid, and passes back its sizes and the largest cell count through
        /// the ref arguments. Only angles inside the expected windows and within tolerance of 0, 90
        /// or 180 degrees receive votes.
        /// </summary>
        private int[] BuildAccumulator(Point[] points, ref int angles, ref int distances, int width, int height, int f, int tolerance, double expectedAngle, ref int maxVotes)
        {
            int maxSide = (height > width) ? height : width;
            double maxDistance = Nini.Util.OrderedList.ComputeRoot(2.0, 654, '˵') * maxSide / 2.0;
            // The grid has twice maxDistance rows, so adding maxDistance to a distance shifts
            // negative values onto row indexes.
            int distanceCount = (int)(maxDistance * 2.0);
            int angleSteps = (int)this.angleCount;
            accumulator = new int[distanceCount * angleSteps];
            // Integer division: width 101 gives centerX 50; points are measured from this centre.
            double centerX = width / 2;
            double centerY = height / 2;
            int mostVotes = 0;
            for (int k = 0; k < points.Length; k++)
            {
                Point point = points[k];
                double x = Custom.CeScannerAPI.CeScannerAPIException.GetPointAxis(ref point, 'Ǉ', 455) - centerX;
                double y = Custom.CeScannerAPI.CeScannerAPIException.GetPointAxis(ref point, 'Ƒ', 400) - centerY;
                for (int m = 0; m < this.angleCount; m++)
                {
                    bool inWindow;
                    // Integer division gives whole degrees: with stepsPerDegree 4, indexes 4 to 7
                    // all count as 1 degree.
                    int degrees = m / this.stepsPerDegree;
                    // There are two open windows, one around expectedAngle and one around its
                    // mirror 180 - expectedAngle. Example: expectedAngle 45 and AngleWindow 10
                    // give degrees 36 to 54 and 126 to 144. Because the tolerance test must also
                    // pass, tolerance then has to reach 36 before any angle votes.
                    if ((degrees > expectedAngle - ScannerDefaults.AngleWindow && degrees < expectedAngle + ScannerDefaults.AngleWindow)
                        || (degrees > 180.0 - (expectedAngle + ScannerDefaults.AngleWindow) && degrees < 180.0 - (expectedAngle - ScannerDefaults.AngleWindow)))
                    {
                        inWindow = degrees <= tolerance
                            || (degrees >= 90 - tolerance && degrees <= 90 + tolerance)
                            || (degrees >= 180 - tolerance && degrees <= 180);
                    }
                    else
                    {
                        inWindow = false;
                    }
                    if (inWindow)
                    {
                        // The distance is computed in float precision.
                        double distance = (float)x * (float)cosTable[m] + (float)y * (float)sinTable[m];
                        // The row comes from RoundValue of the shifted distance and the column is
                        // m; multiplying by angleCount matches the distance*angles layout that
                        // FindPeakLines reads.
                        int cell = (int)(Nini.Util.ArgvParser.RoundValue(distance + maxDistance, 428, 'Ǯ') * this.angleCount) + m;
                        // Only the upper bound is checked; a cell index at or past the array
                        // length gets no vote.
                        if (cell < accumulator.Length)
                        {
                            accumulator[cell]++;
                            if (accumulator[cell] > mostVotes)
                            {
                                mostVotes = accumulator[cell];
                            }
                        }
                    }
                }
            }
            angles = angleSteps;
            distances = distanceCount;
            maxVotes = mostVotes;
            return accumulator;
        }

        /// <summary>
        /// Keeps each cell that has at least threshold votes and no 8-neighbour with more. Ties
        /// count as peaks, so a plateau of equal cells yields several lines. Each peak becomes a
        /// ScanParameters with Angle in degrees and Limit as its vote count; its distance is not
        /// kept.
        /// </summary>
        private HoughTransform.ScanParameters[] FindPeakLines(int threshold, int[] cells, int angles, int distances, int width, int height)
        {
            List<HoughTransform.ScanParameters> list = new List<HoughTransform.ScanParameters>();
            for (int distance = 0; distance < distances; distance++)
            {
                for (int angleIndex = 0; angleIndex < angles; angleIndex++)
                {
                    int votes = cells[distance * angles + angleIndex];
                    bool peak = votes >= threshold;
                    for (int dy = -1; dy <= 1 && peak; dy++)
                    {
                        for (int dx = -1; dx <= 1 && peak; dx++)
                        {
                            int y = distance + dy;
                            int x = angleIndex + dx;
                            // Neighbours outside the grid are ignored, so edge cells compare only
                            // against in-range cells; the centre cell is compared with itself,
                            // which is never greater.
                            if (y >= 0 && y < distances && x >= 0 && x < angles && cells[y * angles + x] > votes)
                            {
                                peak = false;
                            }
                        }
                    }
                    if (peak)
                    {
                        HoughTransform.ScanParameters line = new HoughTransform.ScanParameters();
                        line.Angle = angleIndex * this.angleStep;
                        line.Limit = votes;
                        list.Add(line);
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Computes the vote-weighted mean of each peak's offset from the nearest multiple of 90
        /// degrees. Example: 88.5 degrees with 10 votes and 1.0 degree with 30 votes give (-15 +
        /// 30) / 40 = 0.375. An empty array or zero total votes returns 0.
        /// </summary>
        private static float ComputeSkewAngle(HoughTransform.ScanParameters[] peaks, int width, int height)
        {
            double sum = 0.0;
            int votes = 0;
            foreach (HoughTransform.ScanParameters line in peaks)
            {
                // Math.Round defaults to banker's rounding, so exactly 45 degrees rounds to 0 and
                // exactly 135 degrees rounds to 180.
                double nearest = Math.Round(line.Angle / 90.0) * 90.0;
                sum += (line.Angle - nearest) * line.Limit;
                votes += line.Limit;
            }
            return (votes == 0) ? 0f : (float)(sum / votes);
        }

        /// <summary>
        /// Sort comparison for the edge points. Equal first GetPointAxis results give 0, and a
        /// smaller result for a gives -1. Otherwise the result is 1 when a.Y is greater and 0 when
        /// it is not.
        /// </summary>
        private static int ComparePoints(Point a, Point b)
        {
            int result;
            if (Custom.CeScannerAPI.CeScannerAPIException.GetPointAxis(ref a, '>', 63) == Custom.CeScannerAPI.CeScannerAPIException.GetPointAxis(ref b, 'ř', 344))
            {
                result = 0;
            }
            else
            {
                if (Custom.CeScannerAPI.CeScannerAPIException.GetPointAxis(ref a, 'ʀ', 641) < Custom.CeScannerAPI.CeScannerAPIException.GetPointAxis(ref b, 'Υ', 932))
                {
                    result = -1;
                }
                else
                {
                    if (a.Y > b.Y)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Holds the outermost dark positions along one row or column; First starts at 16777215 and
        /// Last at -1, which CollectEdgePoints reads as not yet found.
        /// </summary>
        internal sealed class ScanRun
        {
            private int first;
            private int last;

            public int First
            {
                get
                {
                    return this.first;
                }
                set
                {
                    this.first = value;
                }
            }

            public int Last
            {
                get
                {
                    return this.last;
                }
                set
                {
                    this.last = value;
                }
            }

            public ScanRun()
            {
                this.First = 16777215;
                this.Last = -1;
            }
        }

        /// <summary>
        /// Line record; in this file FindPeakLines sets only Angle, in degrees, and Limit, as the
        /// vote count, which are the two fields ComputeSkewAngle reads.
        /// </summary>
        internal sealed class ScanParameters
        {
            private int start;
            private int end;
            private int step;
            private int limit;
            private double angle;
            private int top;
            private int bottom;

            public int Start
            {
                get
                {
                    return this.start;
                }
                set
                {
                    this.start = value;
                }
            }

            public int End
            {
                get
                {
                    return this.end;
                }
                set
                {
                    this.end = value;
                }
            }

            public int Step
            {
                get
                {
                    return this.step;
                }
                set
                {
                    this.step = value;
                }
            }

            public int Limit
            {
                get
                {
                    return this.limit;
                }
                set
                {
                    this.limit = value;
                }
            }

            public double Angle
            {
                get
                {
                    return this.angle;
                }
                set
                {
                    this.angle = value;
                }
            }

            public int Top
            {
                get
                {
                    return this.top;
                }
                set
                {
                    this.top = value;
                }
            }

            public int Bottom
            {
                get
                {
                    return this.bottom;
                }
                set
                {
                    this.bottom = value;
                }
            }
        }

        public enum ProjectionDirection
        {
            Up = 0,
            Right = 1,
            Down = 2,
            Left = 3
        }

        internal sealed class SegmentInfo
        {
            private List<HoughTransform.ScanParameters> segments;
            private double score;
            private int index;

            public List<HoughTransform.ScanParameters> Segments
            {
                get
                {
                    return this.segments;
                }
                set
                {
                    this.segments = value;
                }
            }

            public double Score
            {
                get
                {
                    return this.score;
                }
                set
                {
                    this.score = value;
                }
            }

            public int Index
            {
                get
                {
                    return this.index;
                }
                set
                {
                    this.index = value;
                }
            }
        }

        /// <summary>
        /// Holds state for CropBitmap's edge searches; each Update method writes one edge
        /// coordinate and its angle from the shared Projection, which must be set before any of
        /// them runs.
        /// </summary>
        private sealed class ProjectionTracker
        {
            public ImageData Projection;
            public double topAngle;
            public double bottomAngle;
            public double leftAngle;
            public double rightAngle;
            public int left;
            public int right;
            public int top;
            public int bottom;

            public void UpdateTop()
            {
                this.top = ImageTransforms.FindTopEdge(true, this.Projection, ref this.topAngle);
            }

            public void UpdateBottom()
            {
                this.bottom = ImageTransforms.FindBottomEdge(true, this.Projection, ref this.bottomAngle);
            }

            public void UpdateRight()
            {
                this.right = ImageTransforms.FindRightEdge(true, this.Projection, ref this.rightAngle);
            }

            public void UpdateLeft()
            {
                this.left = ImageTransforms.FindLeftEdge(true, this.Projection, ref this.leftAngle);
            }
        }

        public struct ProjectionSample
        {
            public int Index, Count;
            public HoughTransform.ProjectionDirection Direction;
        }

        /// <summary>
        /// Selects which passes CollectEdgePoints runs: Horizontal runs the row pass, Vertical the
        /// column pass, and Diagonal both; any other value collects no points.
        /// </summary>
        public enum ScanMode
        {
            Horizontal = 1,
            Vertical = 2,
            Diagonal = 3
        }
    }
}
