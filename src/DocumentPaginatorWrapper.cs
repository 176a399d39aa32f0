/*
 * Wraps another WPF document paginator so each of its pages is printed inside a margin on a larger
 * page, with a centred title near the top and a centred footer at the bottom. The constructor
 * shrinks the inner paginator's page size by the margin on both sides. GetPage then shifts each
 * inner page by the margin and lays the header and footer visual over it. Page count, validity and
 * source are passed straight through from the inner paginator.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace VellaZa
{
    /// <summary>
    /// Puts each page of another paginator on a page of pageSize, moved by margin, with the title
    /// written marginTop from the top and the footer at the bottom.
    /// </summary>
    public class DocumentPaginatorWrapper : DocumentPaginator
    {
        private readonly DocumentPaginator paginator;
        private Size pageSize;
        private readonly Size margin;
        private readonly string title;
        private readonly string footer;
        private readonly int marginTop;

        public DocumentPaginatorWrapper(DocumentPaginator paginator, Size pageSize, Size margin, string title, string footer, int marginTop)
        {
            this.paginator = paginator;
            this.pageSize = pageSize;
            this.margin = margin;
            this.title = title;
            this.footer = footer;
            this.marginTop = marginTop;
            // The inner pages are laid out in the area left after the margin on both sides: an 816
            // x 1056 page with a 48 x 48 margin gives the inner paginator 720 x 960.
            paginator.PageSize = new Size(pageSize.Width - margin.Width * 2, pageSize.Height - margin.Height * 2);
        }

        private static FormattedText Text(string text)
        {
            // A null title or footer is drawn as empty text; all text is 12 units, black, left to
            // right, at one pixel per device-independent unit.
            return new FormattedText(text ?? "", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12, Brushes.Black, 1.0);
        }

        private static Rect Move(Rect rect, Size margin)
        {
            // Rect.Empty has no usable position or size, so it is passed back unchanged instead of
            // being offset.
            if (rect.IsEmpty)
                return rect;
            return new Rect(rect.Left + margin.Width, rect.Top + margin.Height, rect.Width, rect.Height);
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            DocumentPage page = paginator.GetPage(pageNumber);
            // Past the last page the writer gets Missing back, which ends its loop.
            if (page == DocumentPage.Missing)
                return page;
            ContainerVisual newpage = new ContainerVisual();

            DrawingVisual headerFooter = new DrawingVisual();
            using (DrawingContext ctx = headerFooter.RenderOpen())
            {
                FormattedText header = Text(title);
                // Centred horizontally on the full page and placed marginTop from the top edge,
                // whatever margin.Height is.
                ctx.DrawText(header, new Point((pageSize.Width - header.Width) / 2, marginTop));
                FormattedText bottom = Text(footer);
                // The footer's bottom edge sits on the bottom margin line: with page height 1056,
                // margin 48 and text 16 high, it is drawn from y = 992.
                ctx.DrawText(bottom, new Point((pageSize.Width - bottom.Width) / 2, pageSize.Height - margin.Height - bottom.Height));
            }

            ContainerVisual content = new ContainerVisual();
            content.Children.Add(page.Visual);
            // Shifts the inner page by the margin so it fills the area the constructor sized it
            // for.
            content.Transform = new TranslateTransform(margin.Width, margin.Height);

            newpage.Children.Add(content);
            // Added after the content, so the header and footer draw on top of it.
            newpage.Children.Add(headerFooter);
            // The bleed and content boxes are shifted by the same margin so they still frame the
            // moved content.
            return new DocumentPage(newpage, pageSize, Move(page.BleedBox, margin), Move(page.ContentBox, margin));
        }

        public override bool IsPageCountValid
        {
            get { return paginator.IsPageCountValid; }
        }

        public override int PageCount
        {
            get { return paginator.PageCount; }
        }

        public override Size PageSize
        {
            get { return pageSize; }
            // Changing the size here moves the header and footer and changes the reported page
            // size only; the inner paginator keeps the size set in the constructor.
            set { pageSize = value; }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return paginator.Source; }
        }
    }
}
