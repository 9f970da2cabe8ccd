using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
namespace App.DeviceSetup
{
    internal sealed partial class HoughTransform
    {
        private double[] cosTable;
        private double[] sinTable;
        private double angleCount;
        private static int[] accumulator;

        private double half = ScannerDefaults.Half;
        private int stepsPerDegree = ScannerDefaults.StepsPerDegree;
        private int retryLimit = ScannerDefaults.MaxRetries;
        private double angleStep = 1.0;

        public HoughTransform(int a)
        {
            if (a > 0)
            {
                stepsPerDegree = a;
                angleStep = (double)(1.0 / stepsPerDegree);
                angleCount = 180.0 * stepsPerDegree;
                cosTable = new double[(int)angleCount];
                sinTable = new double[(int)angleCount];
                for (int i = 0; i < (int)angleCount; i++)
                {
                    double num = (double)angleStep * (double)i * 3.1415926535897931 / 180.0;
                    cosTable[i] = Custom.CeScannerAPI.ScannerCardData.ScannerCardDataPoint.ComputeMathValue(num, 'Č', 344);
                    sinTable[i] = Custom.CeScannerAPI.ScannerCardData.ScannerCardDataPoint.ComputeMathValue(num, 'Ȟ', 587);
                }
            }
        }

        public bool BinarizeBitmap(ref Bitmap a)
        {
            int num = 0;
            int num2 = 0;
            bool result = false;
            BitmapData bitmapData = a.LockBits(new Rectangle(0, 0, a.Width, a.Height), ImageLockMode.ReadWrite, a.PixelFormat);
            int bytesPerPixel = Image.GetPixelFormatSize(a.PixelFormat) / 8;
            int num3 = bitmapData.Stride * a.Height;
            IntPtr scan = bitmapData.Scan0;
            byte[] array = new byte[num3];
            Marshal.Copy(scan, array, 0, array.Length);
            int stride = bitmapData.Stride;
            for (int i = 0; i < 2; i++)
            {
                int offset = i * stride;
                for (int j = 0; j < stride; j += bytesPerPixel)
                {
                    byte value = array[offset + j];
                    if (i == 0)
                    {
                        if (!GdiBitmapOps.IsLight(value, 127))
                        {
                            num++;
                        }
                    }
                    else if (GdiBitmapOps.IsLight(value, 127))
                    {
                        num2++;
                    }
                }
            }
            float num4 = 100 * num / a.Width;
            float num5 = 100 * num2 / a.Width;
            if (num4 >= 99f && num5 >= 99f)
            {
                for (int j = 0; j < stride; j += bytesPerPixel)
                {
                    array[j] = 0;
                    array[j + 1] = 0;
                    array[j + 2] = 0;
                }
                Marshal.Copy(array, 0, scan, array.Length);
                result = true;
            }
            a.UnlockBits(bitmapData);
            return result;
        }

        public void FillBackground(ref Bitmap a, int b)
        {
            using (Graphics graphics = Graphics.FromImage(a))
            {
                using (SolidBrush solidBrush = new SolidBrush(Nini.Ini.IniItem.GetBrushColor(194, 158)))
                {
                    graphics.FillRectangle(solidBrush, new Rectangle(0, 0, a.Width, b));
                }
            }
        }

        public void CropBitmap(ref Bitmap a, ref int b, ref int c)
        {
            ProjectionTracker tracker = new ProjectionTracker();
            tracker.Projection = ImageTransforms.WrapBitmap(a);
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
            Custom.CeScannerAPI.CeScannerAPIException.RunActionsInParallel(actions, '\u001d', 102);
            int num = tracker.Projection.Width / ScaleSettings.ScaledOffsetZ;
            int num2 = tracker.Projection.Height / ScaleSettings.ScaledOffsetZ;
            tracker.left -= num;
            if (tracker.left < 0)
            {
                tracker.left = 0;
            }
            tracker.top -= num2;
            if (tracker.top < 0)
            {
                tracker.top = 0;
            }
            tracker.right += num;
            if (tracker.right > tracker.Projection.Width)
            {
                tracker.right = tracker.Projection.Width;
            }
            tracker.bottom += num2;
            if (tracker.bottom > tracker.Projection.Height)
            {
                tracker.bottom = tracker.Projection.Height;
            }
            float dPIX = (float)a.HorizontalResolution;
            float dPIY = (float)a.VerticalResolution;
            Rectangle rect = new Rectangle(tracker.left, tracker.top, tracker.right - tracker.left, tracker.bottom - tracker.top);
            a = a.Clone(rect, a.PixelFormat);
            a.SetResolution(dPIX, dPIY);
            b = tracker.left;
            c = tracker.top;
        }

        public float EstimateSkew(Bitmap a, int b, int c, int d, HoughTransform.ScanMode e, int f, double g, int h)
        {
            float result = 0f;
            int width = a.Width;
            int height = a.Height;
            int num = 0;
            int num2 = 0;
            Point[] array = this.CollectEdgePoints(a, b, c, e, h);
            int num3 = 0;
            int[] array2 = this.BuildAccumulator(array, ref num, ref num2, width, height, d, f, g, ref num3);
            if (num3 < 4)
            {
                num3 = 4;
            }
            HoughTransform.ScanParameters[] array3 = FindPeakLines(num3 / 2, array2, num, num2, width, height);
            result = ComputeSkewAngle(array3, width, height);
            return result;
        }

        private Point[] CollectEdgePoints(Bitmap a, int b, int c, HoughTransform.ScanMode d, int f)
        {
            List<Point> list = new List<Point>();
            BitmapData bitmapData = a.LockBits(new Rectangle(0, 0, a.Width, a.Height), ImageLockMode.ReadOnly, a.PixelFormat);
            int num = Image.GetPixelFormatSize(a.PixelFormat) / 8;
            byte[] array = new byte[bitmapData.Stride * a.Height];
            Marshal.Copy(bitmapData.Scan0, array, 0, array.Length);
            int stride = bitmapData.Stride;
            a.UnlockBits(bitmapData);
            if (d == HoughTransform.ScanMode.Horizontal || d == HoughTransform.ScanMode.Diagonal)
            {
                HoughTransform.ScanRun[] array2 = new HoughTransform.ScanRun[a.Height];
                for (int i = 0; i < a.Height; i++)
                {
                    array2[i] = new HoughTransform.ScanRun();
                }
                for (int i = 0; i < a.Height; i += c * f)
                {
                    for (int j = 0; j < a.Width; j += b)
                    {
                        HoughTransform.ScanRun run = array2[i];
                        byte b2 = array[stride * i + j * num];
                        if (!GdiBitmapOps.IsLight(b2, 127))
                        {
                            if (run.Color == 16777215)
                            {
                                run.Color = j;
                            }
                        }
                        int mirrored = a.Width - 1 - j;
                        b2 = array[stride * i + mirrored * num];
                        if (!GdiBitmapOps.IsLight(b2, 127))
                        {
                            if (run.Label == -1)
                            {
                                run.Label = mirrored;
                            }
                        }
                        array2[i] = run;
                        if (run.Label != -1 && run.Color != 16777215)
                        {
                            break;
                        }
                    }
                }
                for (int k = 0; k < a.Height; k += c)
                {
                    HoughTransform.ScanRun run = array2[k];
                    if (run.Color == 16777215 && run.Label < 0)
                    {
                        continue;
                    }
                    if (run.Color == 16777215)
                    {
                        run.Color = 0;
                    }
                    if (run.Label < 0)
                    {
                        run.Label = a.Width - 1;
                    }
                    list.Add(new Point(run.Color, k));
                    list.Add(new Point(run.Label, k));
                }
            }
            if (d == HoughTransform.ScanMode.Vertical || d == HoughTransform.ScanMode.Diagonal)
            {
                HoughTransform.ScanRun[] array3 = new HoughTransform.ScanRun[a.Width];
                for (int k = 0; k < a.Width; k++)
                {
                    array3[k] = new HoughTransform.ScanRun();
                }
                for (int l = 0; l < a.Width; l += b * f)
                {
                    for (int k = 0; k < a.Height; k += c)
                    {
                        HoughTransform.ScanRun run = array3[l];
                        byte b2 = array[stride * k + l * num];
                        if (!GdiBitmapOps.IsLight(b2, 127))
                        {
                            if (run.Color == 16777215)
                            {
                                run.Color = k;
                            }
                        }
                        int mirrored = a.Height - 1 - k;
                        b2 = array[stride * mirrored + l * num];
                        if (!GdiBitmapOps.IsLight(b2, 127))
                        {
                            if (run.Label == -1)
                            {
                                run.Label = mirrored;
                            }
                        }
                        array3[l] = run;
                        if (run.Label != -1 && run.Color != 16777215)
                        {
                            break;
                        }
                    }
                }
                for (int k = 0; k < a.Width; k += b)
                {
                    HoughTransform.ScanRun run = array3[k];
                    if (run.Color == 16777215 && run.Label < 0)
                    {
                        continue;
                    }
                    if (run.Color == 16777215)
                    {
                        run.Color = 0;
                    }
                    if (run.Label < 0)
                    {
                        run.Label = a.Height - 1;
                    }
                    list.Add(new Point(k, run.Color));
                    list.Add(new Point(k, run.Label));
                }
            }
            List<Point> list2 = new List<Point>();
            foreach (Point current in list)
            {
                if (!list2.Contains(current))
                {
                    list2.Add(current);
                }
            }
            list2.Sort(new Comparison<Point>(HoughTransform.ComparePoints));
            if (StatusLogger.MinimumLevel >= StatusLogger.LevelFatal)
            {
                Bitmap bitmap = GdiBitmapOps.CloneBitmap(a);
                Pen pen = new Pen(Color.Red, 3f);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    for (int m = 0; m < list2.Count; m++)
                    {
                        graphics.DrawRectangle(pen, list2[m].X, list2[m].Y, 1, 1);
                    }
                }
                StatusLogger.LogImage(StatusLogger.LevelAll, bitmap, Custom.CeScannerAPI.ScannerCardData.DecodeString(18, null, 46463888, 8));
            }
            Point[] result = list2.ToArray();
            return result;
        }

        private int[] BuildAccumulator(Point[] a, ref int b, ref int c, int d, int e, int f, int g, double h, ref int i)
        {
            int num = d;
            int num2 = e;
            int num3 = (num2 > num) ? num2 : num;
            double num4 = Nini.Util.OrderedList.ComputeRoot(2.0, 654, '˵') * num3 / 2.0;
            int num5 = (int)(num4 * 2.0);
            int num6 = (int)this.angleCount;
            accumulator = new int[num5 * num6];
            double num7 = num / 2;
            double num8 = num2 / 2;
            int num12 = 0;
            for (int k = 0; k < a.Length; k++)
            {
                Point point = a[k];
                double num9 = (double)(Custom.CeScannerAPI.CeScannerAPIException.GetPointAxis(ref point, 'Ǉ', 455) - num7);
                double num10 = (double)(Custom.CeScannerAPI.CeScannerAPIException.GetPointAxis(ref point, 'Ƒ', 400) - num8);
                for (int m = 0; m < this.angleCount; m++)
                {
                    bool flag;
                    int num13 = m / this.stepsPerDegree;
                    if ((num13 > h - ScannerDefaults.AngleWindow && num13 < h + ScannerDefaults.AngleWindow)
                        || (num13 > 180.0 - (h + ScannerDefaults.AngleWindow) && num13 < 180.0 - (h - ScannerDefaults.AngleWindow)))
                    {
                        flag = num13 <= g
                            || (num13 >= 90 - g && num13 <= 90 + g)
                            || (num13 >= 180 - g && num13 <= 180);
                    }
                    else
                    {
                        flag = false;
                    }
                    if (flag)
                    {
                        double num14 = (float)num9 * (float)cosTable[m] + (float)num10 * (float)sinTable[m];
                        int num15 = (int)(Nini.Util.ArgvParser.RoundValue(num14 + num4, 428, 'Ǯ') * this.angleCount) + m;
                        if (num15 < accumulator.Length)
                        {
                            accumulator[num15]++;
                            if (accumulator[num15] > num12)
                            {
                                num12 = accumulator[num15];
                            }
                        }
                    }
                }
            }
            b = num6;
            c = num5;
            i = num12;
            return accumulator;
        }

        private HoughTransform.ScanParameters[] FindPeakLines(int a, int[] b, int c, int d, int e, int f)
        {
            List<HoughTransform.ScanParameters> list = new List<HoughTransform.ScanParameters>();
            for (int distance = 0; distance < d; distance++)
            {
                for (int m = 0; m < c; m++)
                {
                    int votes = b[distance * c + m];
                    bool peak = votes >= a;
                    for (int dy = -1; dy <= 1 && peak; dy++)
                    {
                        for (int dx = -1; dx <= 1 && peak; dx++)
                        {
                            int y = distance + dy;
                            int x = m + dx;
                            if (y >= 0 && y < d && x >= 0 && x < c && b[y * c + x] > votes)
                            {
                                peak = false;
                            }
                        }
                    }
                    if (peak)
                    {
                        HoughTransform.ScanParameters line = new HoughTransform.ScanParameters();
                        line.Angle = m * this.angleStep;
                        line.Limit = votes;
                        list.Add(line);
                    }
                }
            }
            return list.ToArray();
        }

        private static float ComputeSkewAngle(HoughTransform.ScanParameters[] a, int b, int c)
        {
            double sum = 0.0;
            int votes = 0;
            foreach (HoughTransform.ScanParameters line in a)
            {
                double nearest = Math.Round(line.Angle / 90.0) * 90.0;
                sum += (line.Angle - nearest) * line.Limit;
                votes += line.Limit;
            }
            return (votes == 0) ? 0f : (float)(sum / votes);
        }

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

        internal sealed class ScanRun
        {
            private int color;
            private int label;

            public int Color
            {
                get
                {
                    return this.color;
                }
                set
                {
                    this.color = value;
                }
            }

            public int Label
            {
                get
                {
                    return this.label;
                }
                set
                {
                    this.label = value;
                }
            }

            public ScanRun()
            {
                this.Color = 16777215;
                this.Label = -1;
            }
        }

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

        public enum ScanMode
        {
            Horizontal = 1,
            Vertical = 2,
            Diagonal = 3
        }
    }
}
