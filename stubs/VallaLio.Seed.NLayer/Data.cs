// Stand-in for the maker's framework VallaLio.Seed.NLayer (not served by any registry):
// the data context and views that the survey services call, working through EF Core's
// InMemory provider with lazy-loading proxies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using VallaLio.Seed.NLayer.Data.Ordering;
using VallaLio.Seed.NLayer.Domain.Specification;

namespace VallaLio.Seed.NLayer.Data
{
    public interface IDataContext
    {
        IDataView<T, TKey> GetView<T, TKey>() where T : class;

        void ApplyChanges();

        void ApplyChanges(bool acceptAllChanges);
    }

    public interface IDataView<T, TKey> where T : class
    {
        T Get(TKey id);

        IEnumerable<T> Query(int pageIndex, int pageSize, IOrderByExpression<T>[] orderBy, Specification<T> spec);

        IEnumerable<T> Query(Expression<Func<T, bool>> predicate);

        int Count(Specification<T> spec);

        void Add(T item);

        void Modify(T item);

        T GetFirst(Expression<Func<T, bool>> predicate);
    }

    /// <summary>
    /// Data context over a named in-memory store: contexts opened on the same store name
    /// share what was saved. The model holds the given entity types and those reached
    /// through their navigation properties.
    /// </summary>
    public class DataContext : DbContext, IDataContext
    {
        private static readonly InMemoryDatabaseRoot Root = new InMemoryDatabaseRoot();
        private readonly string storeName;
        private readonly Type[] entityTypes;

        public DataContext(string storeName, params Type[] entityTypes)
        {
            this.storeName = storeName;
            this.entityTypes = entityTypes;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseInMemoryDatabase(storeName, Root)
                .UseLazyLoadingProxies()
                .ReplaceService<IModelCacheKeyFactory, EntityTypesCacheKeyFactory>();
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            foreach (var type in entityTypes)
                modelBuilder.Entity(type);
        }

        public IDataView<T, TKey> GetView<T, TKey>() where T : class
        {
            return new DataView<T, TKey>(this);
        }

        public void ApplyChanges()
        {
            SaveChanges();
        }

        /// <summary>
        /// Each save accepts what it saved, so a later call saves only what is new;
        /// the flag of the maker's framework changes nothing here.
        /// </summary>
        public void ApplyChanges(bool acceptAllChanges)
        {
            SaveChanges();
        }

        private class EntityTypesCacheKeyFactory : IModelCacheKeyFactory
        {
            public object Create(DbContext context, bool designTime)
            {
                var types = ((DataContext)context).entityTypes.Select(t => t.FullName);
                return string.Join(";", types) + designTime;
            }
        }
    }

    public class DataView<T, TKey> : IDataView<T, TKey> where T : class
    {
        private readonly DbContext context;

        public DataView(DbContext context)
        {
            this.context = context;
        }

        private DbSet<T> Set
        {
            get { return context.Set<T>(); }
        }

        public T Get(TKey id)
        {
            return Set.Find(id);
        }

        /// <summary>
        /// Filters, orders by the first expression then the next ones, and returns the page
        /// pageIndex (from 0) of pageSize items.
        /// </summary>
        public IEnumerable<T> Query(int pageIndex, int pageSize, IOrderByExpression<T>[] orderBy, Specification<T> spec)
        {
            IQueryable<T> query = Set.Where(spec.SatisfiedBy());
            IOrderedQueryable<T> ordered = null;
            foreach (var expression in orderBy)
                ordered = ordered == null ? expression.OrderBy(query) : expression.ThenBy(ordered);
            return (ordered ?? query).Skip(pageIndex * pageSize).Take(pageSize).ToList();
        }

        public IEnumerable<T> Query(Expression<Func<T, bool>> predicate)
        {
            return Set.Where(predicate).ToList();
        }

        public int Count(Specification<T> spec)
        {
            return Set.Count(spec.SatisfiedBy());
        }

        public void Add(T item)
        {
            Set.Add(item);
        }

        public void Modify(T item)
        {
            Set.Update(item);
        }

        public T GetFirst(Expression<Func<T, bool>> predicate)
        {
            return Set.FirstOrDefault(predicate);
        }
    }
}
