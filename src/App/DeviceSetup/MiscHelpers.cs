/*
 * Independent static helpers for an in-place list swap, assembly lookups, enum description text, a
 * recursive file-size total, and reductions over int arrays (a trimmed mean, the second smallest
 * or largest value, the plain smallest or largest value). The helpers share no state.
 * ScaleSettings is the one stateful part: SetScale turns a display size into a ratio against 200
 * and multiplies each fixed base value by it to fill the public Scaled* properties, which keep
 * their previous values, or default to zero, until SetScale computes new ones or a setter assigns
 * them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using Custom.CeScannerAPI;

namespace App.DeviceSetup {
  /// <summary>
  /// 汎用ヘルパー
  /// </summary>
  internal static class MiscHelpers {
    /// <summary>
    /// 要素入れ替え
    /// </summary>
    public static IList<T> Swap<T>(this IList<T> list, int iLeft, int iRight) {
      // Swaps in place and returns the same list so calls can be chained; equal indices leave the
      // list unchanged, and an out-of-range index throws from the list's indexer.
      T temp = list[iLeft];
      list[iLeft] = list[iRight];
      list[iRight] = temp;
      return list;
    }

    /// <summary>
    /// アセンブリ格納ディレクトリ取得
    /// </summary>
    /// <returns>アセンブリ格納ディレクトリ</returns>
    public static string GetAssemblyDirectory() {
      // アセンブリロード場所を取得
      string cdir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

      return cdir;
    }

    /// <summary>
    /// 指定名のアセンブリがロード済みか否かを返します。
    /// </summary>
    /// <returns>ロード済みの場合：true</returns>
    public static bool IsAssemblyLoaded(string assemblyName) {
      // The comparison is ordinal and against FullName, so the caller must pass the full display
      // name (name, version, culture, public key token); a simple name such as "System" never
      // matches.
      foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
        if (!string.Equals(assembly.FullName, assemblyName)) {
          continue;
        }
        return true;
      }

      return false;
    }

    /// <summary>
    /// 列挙値の説明文字列取得
    /// </summary>
    public static string GetDescription(this Enum value) {
      //列挙型オブジェクトのTypeを取得する
      Type type = value.GetType();
      //対象フィールドの取得
      FieldInfo info = type.GetField(value.ToString());
      // GetField looks the member up by the enum's ToString text, so a value with no single named
      // member yields null here and the plain ToString text is returned instead.
      if (info == null) {
        return value.ToString();
      }
      //指定属性の取得
      DescriptionAttribute[] atts = (DescriptionAttribute[])info.GetCustomAttributes(typeof(DescriptionAttribute), false);
      //属性値の取得
      if (atts.Length > 0) {
        // Only the first DescriptionAttribute is used; attributes inherited from base members are
        // not searched, because GetCustomAttributes is called with false.
        return atts[0].Description;
      }
      //指定属性が存在しない場合
      return value.ToString();
    }

    /// <summary>
    /// サイズを取得
    /// </summary>
    /// <param name="path">対象ディレクトリ</param>
    /// <returns>配下のファイルサイズ合計</returns>
    public static long GetTotalFileSize(string path) {
      long diskSize = 0;
      // Searches the directory and every subdirectory with the decoded search pattern; a missing
      // directory makes Directory.GetFiles throw before anything is summed.
      string[] files = Directory.GetFiles(path, ScannerCardData.ScannerCardDataPoint.DecodePointString(8, 846030024, null), SearchOption.AllDirectories);

      foreach (string file in files) {
        FileInfo fi = new FileInfo(file);
        diskSize += fi.Length;
      }

      return diskSize;

    }
    #region 平均値算出
    /// <summary>
    /// 最大値と最小値を除いた平均値算出
    /// </summary>
    /// <returns>配列の平均値</returns>
    static public int ComputeMean(int[] a_PointsLeft) {

      // The first pass records the first index holding the largest value and the first index
      // holding the smallest, so exactly one copy of each is dropped even when it repeats.
      int nTotalPointsLeft = 0;
      int nMin = int.MaxValue;
      int nMax = -1;
      int nMinIndex = 0;
      int nMaxIndex = 0;
      for (int nI = 0; nI < a_PointsLeft.Length; nI++) {
        if (nMax < a_PointsLeft[nI]) {
          nMax = a_PointsLeft[nI];
          nMaxIndex = nI;
        }
        if (nMin > a_PointsLeft[nI]) {
          nMin = a_PointsLeft[nI];
          nMinIndex = nI;
        }
      }
      // If every element is equal, both indices stay at 0 and only that one element is excluded
      // from the sum.
      int nNumOfPoints = 0;
      for (int nII = 0; nII < a_PointsLeft.Length; nII++) {
        if (nII == nMaxIndex || nII == nMinIndex) {
          continue;
        }
        nTotalPointsLeft += a_PointsLeft[nII];
        nNumOfPoints++;
      }
      // Integer division truncates, e.g. {5, 3, 9, 4}: 9 and 3 are dropped, (5 + 4) / 2 = 4.
      nTotalPointsLeft /= nNumOfPoints;

      return nTotalPointsLeft;
    }
    #endregion

    #region 最小値算出
    /// <summary>
    /// 最小値の要素を除いた最小値算出
    /// </summary>
    /// <returns>2番目に小さい値</returns>
    static public int FindMinimum(int[] a_PointsLeft) {

      // Locates the first index of the smallest value so the second pass can skip just that
      // element.
      int nMin = int.MaxValue;
      int nMinIndex = 0;
      for (int nI = 0; nI < a_PointsLeft.Length; nI++) {
        if (nMin > a_PointsLeft[nI]) {
          nMin = a_PointsLeft[nI];
          nMinIndex = nI;
        }
      }
      // The second pass restarts from int.MaxValue and takes the smallest remaining value, so a
      // repeated minimum is returned, e.g. {2, 2, 5} gives 2 and {4, 1, 7} gives 4.
      nMin = int.MaxValue;
      int nResultIndex = 0;
      for (int nI = 0; nI < a_PointsLeft.Length; nI++) {
        if (nI == nMinIndex) {
          continue;
        }
        int nTmp = a_PointsLeft[nI];
        if (nMin > nTmp) {
          nMin = nTmp;
          nResultIndex = nI;
        }
      }
      // The value is read back through the stored index rather than returned from nMin.
      return a_PointsLeft[nResultIndex];
    }
    #endregion

    #region 最大値算出
    /// <summary>
    /// 最大値の要素を除いた最大値算出
    /// </summary>
    /// <returns>2番目に大きい値</returns>
    static public int FindMaximum(int[] a_PointsLeft) {

      int nTotalPointsLeft = 0;
      // Finds the first index holding the largest value; the strict comparison keeps the earliest
      // of equal maxima.
      int nMax = -1;
      int nMaxIndex = 0;
      for (int nI = 0; nI < a_PointsLeft.Length; nI++) {
        int nTmp = a_PointsLeft[nI];
        if (nMax < nTmp) {
          nMax = nTmp;
          nMaxIndex = nI;
        }
      }
      // Mirrors FindMinimum: {7, 9, 9} skips index 1 and returns the other 9, while {3, 8, 5}
      // returns 5.
      nMax = -1;
      int nResultIndex = 0;
      for (int nI = 0; nI < a_PointsLeft.Length; nI++) {
        if (nI == nMaxIndex) {
          continue;
        }
        int nTmp = a_PointsLeft[nI];
        // Using >= means a later equal value does not replace the one already chosen.
        if (nMax >= nTmp) {
          continue;
        }
        nMax = nTmp;
        nResultIndex = nI;
      }
      nTotalPointsLeft = a_PointsLeft[nResultIndex];

      return nTotalPointsLeft;
    }
    #endregion

    #region Point最大値算出
    /// <summary>
    /// Returns the largest element; nNumOfPoints holds the index of the current best element, not a
    /// count.
    /// </summary>
    static public int FindLargest(int[] a_PointsLeft) {
      int nTotalPointsLeft = 0;
      int nMax = -1;
      int nNumOfPoints = 0;
      for (int nI = 0; nI < a_PointsLeft.Length; ++nI) {
        int nTmp = a_PointsLeft[nI];
        // Only a strictly larger value moves the index, so the first occurrence of the maximum is
        // the one read.
        if (nMax >= nTmp) {
          continue;
        }
        nMax = nTmp;
        nNumOfPoints = nI;
      }
      nTotalPointsLeft = a_PointsLeft[nNumOfPoints];

      return nTotalPointsLeft;
    }
    #endregion

    #region Point最小値算出
    /// <summary>
    /// Returns the smallest element; as in FindLargest, nNumOfPoints is the index of the best
    /// element seen and nMax holds the running minimum despite its name.
    /// </summary>
    static public int FindSmallest(int[] a_PointsLeft) {
      int nTotalPointsLeft = 0;
      int nMax = int.MaxValue;
      int nNumOfPoints = 0;

      for (int nI = 0; nI < a_PointsLeft.Length; ++nI) {
        int nTmp = a_PointsLeft[nI];
        // Strict comparison keeps the first occurrence of the minimum.
        if (nMax <= nTmp) {
          continue;
        }
        nMax = a_PointsLeft[nI];
        nNumOfPoints = nI;
      }
      nTotalPointsLeft = a_PointsLeft[nNumOfPoints];

      return nTotalPointsLeft;
    }
    #endregion
  }

  /// <summary>
  /// 表示サイズ倍率設定
  /// </summary>
  internal static class ScaleSettings {
    /// <summary>
    /// Base values are the sizes at the reference display size of 200 by 200; SetScale multiplies
    /// them and never changes them.
    /// </summary>
    private static int _BaseWidth = 22;
    private static int _BaseDepth = 20;
    private static int _BaseLeft = 52;
    private static int _BaseTop = 4;
    private static int _BaseRight = 12;
    private static int _BaseHeight = 8;
    private static int _BaseBottom = 2;
    private static int _BaseOffsetX = 2;
    private static int _BaseOffsetY = 1;
    private static int _BaseOffsetZ = 31;
    private static int _BaseSizeA = 2;
    private static int _BaseSizeB = 1;
    private static int _BaseSizeC = 1;
    /// <summary>
    /// The last clamped size applied; SetScale compares the incoming size with these to skip
    /// recomputation.
    /// </summary>
    public static float LastWidth = 0f;
    public static float LastHeight = 0f;
    /// <summary>
    /// Results of the last SetScale; they are only written by SetScale or by the public setters
    /// below.
    /// </summary>
    private static int _ScaledWidth;
    private static int _ScaledDepth;
    private static int _ScaledLeft;
    private static int _ScaledTop;
    private static int _ScaledRight;
    private static int _ScaledHeight;
    private static int _ScaledBottom;
    private static int _ScaledOffsetX;
    private static int _ScaledOffsetY;
    private static int _ScaledOffsetZ;
    private static int _ScaledSizeA;
    private static int _ScaledSizeB;
    private static int _ScaledSizeC;

    public static int ScaledWidth {
      get {
        return _ScaledWidth;
      }
      set {
        _ScaledWidth = value;
      }
    }

    public static int ScaledDepth {
      get {
        return _ScaledDepth;
      }
      set {
        _ScaledDepth = value;
      }
    }

    public static int ScaledLeft {
      get {
        return _ScaledLeft;
      }
      set {
        _ScaledLeft = value;
      }
    }

    public static int ScaledTop {
      get {
        return _ScaledTop;
      }
      set {
        _ScaledTop = value;
      }
    }

    public static int ScaledRight {
      get {
        return _ScaledRight;
      }
      set {
        _ScaledRight = value;
      }
    }

    public static int ScaledHeight {
      get {
        return _ScaledHeight;
      }
      set {
        _ScaledHeight = value;
      }
    }

    public static int ScaledBottom {
      get {
        return _ScaledBottom;
      }
      set {
        _ScaledBottom = value;
      }
    }

    public static int ScaledOffsetX {
      get {
        return _ScaledOffsetX;
      }
      set {
        _ScaledOffsetX = value;
      }
    }

    public static int ScaledOffsetY {
      get {
        return _ScaledOffsetY;
      }
      set {
        _ScaledOffsetY = value;
      }
    }

    public static int ScaledOffsetZ {
      get {
        return _ScaledOffsetZ;
      }
      set {
        _ScaledOffsetZ = value;
      }
    }

    public static int ScaledSizeA {
      get {
        return _ScaledSizeA;
      }
      set {
        _ScaledSizeA = value;
      }
    }

    public static int ScaledSizeB {
      get {
        return _ScaledSizeB;
      }
      set {
        _ScaledSizeB = value;
      }
    }

    public static int ScaledSizeC {
      get {
        return _ScaledSizeC;
      }
      set {
        _ScaledSizeC = value;
      }
    }

    /// <summary>
    /// 表示サイズから各値の倍率を設定します。
    /// </summary>
    /// <param name="width">幅</param>
    /// <param name="height">高さ</param>
    public static void SetScale(float width, float height) {
      // An unchanged size returns early, leaving every Scaled* value as it was.
      if (width == LastWidth && height == LastHeight) {
        return;
      }
      // Sizes are clamped to at least 200, so the ratios never fall below 1 and no scaled value
      // drops under its base value.
      if (width < 200f) {
        width = 200f;
      }
      if (height < 200f) {
        height = 200f;
      }
      LastWidth = width;
      LastHeight = height;
      // For a 400 by 300 area, scaleX is 2 and scaleY is 1.5.
      double scaleX = width / 200d;
      double scaleY = height / 200d;
      // Casting to int truncates: with scaleX 2 and scaleY 1.5, ScaledWidth is 22 × 2 = 44 and
      // ScaledDepth is 20 × 1.5 = 30.
      ScaledWidth = (int)(_BaseWidth * scaleX);
      ScaledDepth = (int)(_BaseDepth * scaleY);
      ScaledLeft = (int)(_BaseLeft * scaleX);
      ScaledTop = (int)(_BaseTop * scaleX);
      ScaledRight = (int)(_BaseRight * scaleX);
      ScaledHeight = (int)(_BaseHeight * scaleX);
      ScaledBottom = (int)(_BaseBottom * scaleX);
      // Only Depth, OffsetX and SizeC follow the vertical ratio; all other values follow the
      // horizontal one, so ScaledOffsetX is 2 × 1.5 = 3 and ScaledSizeC is 1 × 1.5 = 1.5,
      // truncated to 1, for a 400 by 300 area.
      ScaledOffsetX = (int)(_BaseOffsetX * scaleY);
      ScaledOffsetY = (int)(_BaseOffsetY * scaleX);
      ScaledSizeB = (int)(_BaseSizeB * scaleX);
      ScaledSizeC = (int)(_BaseSizeC * scaleY);
      ScaledSizeA = (int)(_BaseSizeA * scaleX);
      ScaledOffsetZ = (int)(_BaseOffsetZ * scaleX);
    }
  }
}
