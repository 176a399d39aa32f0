/*
 * Draws a Code 128 barcode with its text centred beneath it, as a WPF element. Setting Code runs
 * OnCodeChanged, which encodes the text once into a row of bar and space modules. MeasureOverride
 * and OnRender then size and paint from that cached row rather than encoding again. When the row
 * is empty, because the text is empty or cannot be encoded, the element takes no space and draws
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using ZXing;
using ZXing.OneD;

namespace VellaZa
{
    /// <summary>
    /// Draws Code as bars with the code written under them, for the tag labels.
    /// </summary>
    public class Barcode : FrameworkElement
    {
        /// <summary>
        /// Sizes are in device-independent units; each module of the encoded row is drawn this
        /// wide.
        /// </summary>
        private const double ModuleWidth = 2;
        private const double BarHeight = 50;
        private const double TextSize = 12;

        /// <summary>
        /// AffectsMeasure and AffectsRender make a new Code trigger layout and repaint, after
        /// OnCodeChanged has refreshed the modules.
        /// </summary>
        public static readonly DependencyProperty CodeProperty = DependencyProperty.Register("Code", typeof(string), typeof(Barcode),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender, OnCodeChanged));

        /// <summary>
        /// One entry per module, true for a bar; an empty array means there is nothing to size or
        /// draw.
        /// </summary>
        private bool[] modules = new bool[0];

        public string Code
        {
            get { return (string)GetValue(CodeProperty); }
            set { SetValue(CodeProperty, value); }
        }

        private static void OnCodeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Barcode barcode = (Barcode)d;
            // Cleared before encoding, so an empty or unencodable code cannot leave the previous
            // code's bars on screen.
            barcode.modules = new bool[0];
            string code = e.NewValue as string;
            if (string.IsNullOrEmpty(code))
                return;
            // BarCodeType.Code128B: tag numbers are free text of letters (either case) and digits;
            // Code39 and Code128A hold no lower case and Code128C only pairs of digits.
            var hints = new Dictionary<EncodeHintType, object> { { EncodeHintType.CODE128_FORCE_CODESET_B, true }, { EncodeHintType.MARGIN, 10 } };
            try
            {
                // A height of 1 is asked for because a 1D code needs only one row; the margin
                // requested in hints is part of the returned width.
                var matrix = new Code128Writer().encode(code, BarcodeFormat.CODE_128, 0, 1, hints);
                barcode.modules = new bool[matrix.Width];
                for (int x = 0; x < matrix.Width; x++)
                    barcode.modules[x] = matrix[x, 0];
            }
            catch (ArgumentException)
            {
                // A character outside Code 128 B (e.g. "₹") leaves the label without bars.
            }
        }

        private FormattedText CodeText()
        {
            return new FormattedText(Code ?? "", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), TextSize, Brushes.Black,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (modules.Length == 0)
                return new Size(0, 0);
            // Bars plus one line of text: a 100-module code gives 200 units of width and 50 units
            // plus the text's height.
            return new Size(modules.Length * ModuleWidth, BarHeight + CodeText().Height);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (modules.Length == 0)
                return;
            // The white background also covers the margin modules, which are never drawn as bars.
            drawingContext.DrawRectangle(Brushes.White, null, new Rect(0, 0, modules.Length * ModuleWidth, BarHeight));
            for (int x = 0; x < modules.Length; x++)
            {
                if (!modules[x])
                    continue;
                // Neighbouring bar modules are merged into one rectangle: modules 1,1,0,1 give a
                // rectangle 4 wide at 0 and one 2 wide at 6.
                int start = x;
                while (x + 1 < modules.Length && modules[x + 1])
                    x++;
                drawingContext.DrawRectangle(Brushes.Black, null, new Rect(start * ModuleWidth, 0, (x - start + 1) * ModuleWidth, BarHeight));
            }
            FormattedText text = CodeText();
            // The text is centred under the bars; Math.Max pins it to the left edge when it is
            // wider than the bars.
            drawingContext.DrawText(text, new Point(Math.Max(0, (modules.Length * ModuleWidth - text.Width) / 2), BarHeight));
        }
    }
}
