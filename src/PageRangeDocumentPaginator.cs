/*
 * Wraps another paginator and exposes only a contiguous slice of its pages, shifting each
 * requested page number by the slice's start. The page count is taken from the clamped bounds,
 * while page size and source are passed through to the wrapped paginator.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace VellaZa
{
    /// <summary>
    /// Hands on only the pages of a user-chosen range (PageFrom..PageTo, counted from 1).
    /// </summary>
    public class PageRangeDocumentPaginator : DocumentPaginator
    {
        private readonly DocumentPaginator paginator;
        private readonly int startIndex;
        private readonly int endIndex;

        public PageRangeDocumentPaginator(DocumentPaginator paginator, PageRange pageRange)
        {
            this.paginator = paginator;
            startIndex = pageRange.PageFrom - 1;
            // The end is clamped to the inner document, e.g. range 3..10 on 5 pages gives indexes
            // 2..4.
            endIndex = Math.Min(pageRange.PageTo - 1, paginator.PageCount - 1);
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            // Local page 0 maps to inner page startIndex.
            return paginator.GetPage(pageNumber + startIndex);
        }

        public override bool IsPageCountValid
        {
            get { return true; }
        }

        public override int PageCount
        {
            // A start past the clamped end yields 0 pages instead of a negative count.
            get { return startIndex > endIndex ? 0 : endIndex - startIndex + 1; }
        }

        public override Size PageSize
        {
            get { return paginator.PageSize; }
            set { paginator.PageSize = value; }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return paginator.Source; }
        }
    }
}
