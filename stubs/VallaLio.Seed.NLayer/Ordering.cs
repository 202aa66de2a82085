// Stand-in for the maker's framework VallaLio.Seed.NLayer (not served by any registry):
// the sorting and filtering arguments of the survey library's queries.
using System;
using System.Linq;
using System.Linq.Expressions;

namespace VallaLio.Seed.NLayer.Data.Ordering
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }

    public class SortInfo
    {
        public string Field { get; set; }

        public SortDirection Direction { get; set; }
    }

    public class FilterInfo
    {
        public string Spec { get; set; }

        public string Value { get; set; }
    }

    public interface IOrderByExpression<T>
    {
        IOrderedQueryable<T> OrderBy(IQueryable<T> query);

        IOrderedQueryable<T> ThenBy(IOrderedQueryable<T> query);
    }

    public class OrderByExpression<T, TKey> : IOrderByExpression<T>
    {
        private readonly Expression<Func<T, TKey>> key;
        private readonly SortDirection direction;

        public OrderByExpression(Expression<Func<T, TKey>> key, SortDirection direction)
        {
            this.key = key;
            this.direction = direction;
        }

        public IOrderedQueryable<T> OrderBy(IQueryable<T> query)
        {
            return direction == SortDirection.Descending ? query.OrderByDescending(key) : query.OrderBy(key);
        }

        public IOrderedQueryable<T> ThenBy(IOrderedQueryable<T> query)
        {
            return direction == SortDirection.Descending ? query.ThenByDescending(key) : query.ThenBy(key);
        }
    }
}
