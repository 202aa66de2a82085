// Stand-in for the maker's framework VallaLio.Seed.NLayer (not served by any registry):
// the entity base and the specifications that the survey library calls.
using System;
using System.Linq.Expressions;

namespace VallaLio.Seed.NLayer.Domain
{
    public abstract class EntityAutoInc
    {
        public int Id { get; set; }
    }
}

namespace VallaLio.Seed.NLayer.Domain.Specification
{
    public abstract class Specification<T>
    {
        public abstract Expression<Func<T, bool>> SatisfiedBy();

        /// <summary>
        /// Both specifications must hold.
        /// </summary>
        public static Specification<T> operator &(Specification<T> left, Specification<T> right)
        {
            var leftExpression = left.SatisfiedBy();
            var parameter = leftExpression.Parameters[0];
            var body = Expression.AndAlso(leftExpression.Body, Expression.Invoke(right.SatisfiedBy(), parameter));
            return new DirectSpecification<T>(Expression.Lambda<Func<T, bool>>(body, parameter));
        }
    }

    public class DirectSpecification<T> : Specification<T>
    {
        private readonly Expression<Func<T, bool>> predicate;

        public DirectSpecification(Expression<Func<T, bool>> predicate)
        {
            this.predicate = predicate;
        }

        public override Expression<Func<T, bool>> SatisfiedBy()
        {
            return predicate;
        }
    }

    public class TrueSpecification<T> : DirectSpecification<T>
    {
        public TrueSpecification() : base(t => true)
        {
        }
    }
}

namespace VallaLio.Seed.NLayer.ExceptionHandling
{
    public class BusinessRulesException : Exception
    {
        public new string Message { get; set; }
    }
}
