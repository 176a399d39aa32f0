/*
 * Holds the barcode symbology names as string constants, one per supported type.
 */
namespace VellaZa
{
    public static class BarCodeType
    {
        public const string Code39 = "Code39";
        public const string Code128A = "Code128A";
        public const string Code128B = "Code128B";
        public const string Code128C = "Code128C";
    }
}
