// 替身：ZXing 的 Java 移植版（com.google.zxing）。产品文件用其 MultiFormatWriter 把串编成二维码的 ByteMatrix，
// 编码交给 NuGet 的 ZXing.Net；ByteMatrix.get_Renamed 答 0（黑）或 -1（白），同旧移植版。
namespace com.google.zxing
{
    public enum BarcodeFormat
    {
        QR_CODE
    }

    public class MultiFormatWriter
    {
        public common.ByteMatrix encode(string contents, BarcodeFormat format, int width, int height)
        {
            // Always encodes QR_CODE and ignores format, unlike ZXing.
            ZXing.Common.BitMatrix bits = new ZXing.MultiFormatWriter().encode(contents, ZXing.BarcodeFormat.QR_CODE, width, height);
            return new common.ByteMatrix(bits);
        }
    }
}

namespace com.google.zxing.common
{
    public class ByteMatrix
    {
        private readonly ZXing.Common.BitMatrix bits;

        internal ByteMatrix(ZXing.Common.BitMatrix bits)
        {
            this.bits = bits;
        }

        public int Width
        {
            get { return bits.Width; }
        }

        public int Height
        {
            get { return bits.Height; }
        }

        public sbyte get_Renamed(int x, int y)
        {
            return (sbyte)(bits[x, y] ? 0 : -1);
        }
    }
}
