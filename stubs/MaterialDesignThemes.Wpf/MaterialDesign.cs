// Stand-in for the MaterialDesignThemes package (not served by the package registry here).
// It holds only what VellaZa uses: PackIcon with Kind, HintAssist.Hint, DrawerHost and the resources of Themes/MaterialDesign.xaml.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    /// <summary>The icon kinds that VellaZa's windows name.</summary>
    public enum PackIconKind
    {
        ArrowLeft, BookOpen, BookOpenVariant, Cart, Cash, ChartBar, ChartLine, ClipboardText, Close, Email,
        FileDocument, FileDocumentOutline, History, Home, NaturalistLeaf, Package, Printer, Settings, Sync, Warehouse
    }

    /// <summary>An icon: draws the first letter of its kind in a circle, in its Foreground.</summary>
    public class PackIcon : Control
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            "Kind", typeof(PackIconKind), typeof(PackIcon),
            new FrameworkPropertyMetadata(PackIconKind.Home, FrameworkPropertyMetadataOptions.AffectsRender));

        public PackIconKind Kind
        {
            get { return (PackIconKind)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }

        public PackIcon()
        {
            Width = 16;
            Height = 16;
            Foreground = Brushes.Black;
        }

        protected override void OnRender(DrawingContext dc)
        {
            double size = System.Math.Min(ActualWidth, ActualHeight);
            var pen = new Pen(Foreground, 1);
            dc.DrawEllipse(Brushes.Transparent, pen, new Point(ActualWidth / 2, ActualHeight / 2), size / 2 - 0.5, size / 2 - 0.5);
            var text = new FormattedText(Kind.ToString().Substring(0, 1), System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight, new Typeface("Segoe UI"), size * 0.6, Foreground);
            dc.DrawText(text, new Point((ActualWidth - text.Width) / 2, (ActualHeight - text.Height) / 2));
        }
    }

    /// <summary>The hint text attached to a text box.</summary>
    public static class HintAssist
    {
        public static readonly DependencyProperty HintProperty = DependencyProperty.RegisterAttached(
            "Hint", typeof(object), typeof(HintAssist), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static void SetHint(DependencyObject element, object value) { element.SetValue(HintProperty, value); }

        public static object GetHint(DependencyObject element) { return element.GetValue(HintProperty); }
    }

    /// <summary>A host for side drawers; here it shows its content.</summary>
    public class DrawerHost : ContentControl
    {
    }
}
