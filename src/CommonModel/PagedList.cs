using System;
using System.Collections.Generic;

namespace Galvelin.CommonModel
{
    public class PagedListQueryModel
    {
        public string Select { get; set; }
        public string WhereCondition { get; set; }
        public List<string> SearchLikeColumnNames { get; set; }
        public string SearchString { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; } = 10;
    }

    public class PagedListPostModel : PagedListQueryModel
    {
    }

    public class BookingListPostModel : PagedListPostModel
    {
        public DateTime? Date { get; set; }
        public DateTime? BookingDate { get; set; }
    }

    public class PagedListSearchPostModel
    {
        public string Query { get; set; }
        public string WhereCondition { get; set; }
        public string SearchString { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; } = 10;
    }

    public class PagedList<T>
    {
        public List<T> Data { get; set; }
        public int TotalCount { get; set; }
    }

    public class IdnValuePair
    {
        public int ID { get; set; }
        public string Value { get; set; }
    }
}
