using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Data.Services.Client;

namespace ZALNERO.Database.AtlasDatabase.Query
{
    /// <summary>
    /// Class containing extensions required for dynamical searching
    /// </summary>
    internal static class ConvertToExtension
    {
        /// <summary>
        /// Convert from one type to another, if the conversion fails return the default value of the 
        /// type
        /// </summary>
        /// <typeparam name="T">Type to convert to</typeparam>
        /// <param name="obj">Value to convert</param>
        /// <returns>New type, if fails default value of that type.</returns>
        public static T To<T>(this IConvertible obj)
        {
            // For a nullable target, null gives null and anything else converts to the underlying
            // type; for example, "12" to int? gives 12. Conversion errors from Convert.ChangeType
            // reach the caller, and GetTypeValue catches them.
            var t = typeof (T);
            var u = Nullable.GetUnderlyingType(t);

            if (u != null)
            {
                return (obj == null) ? default (T) : (T) Convert.ChangeType(obj, u);
            }
            return (T) Convert.ChangeType(obj, t);
        }

        /// <summary>
        /// Extension function to determine if a property name exists in a properties list
        /// </summary>
        /// <param name="properties">The list to search</param>
        /// <param name="fieldName">The name of the property</param>
        /// <returns>true if property exists in the list, otherwise false</returns>
        public static bool Exist(this List<PropertyInfo> properties, string fieldName)
        {
            // The name comparison ignores case, so "lastname" matches a property named LastName.
            return properties.Exists(p => p.Name.Equals(fieldName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Extension to apply conditional filter to an IQuery
        /// </summary>
        /// <typeparam name="T">Object type being used in the IQuery</typeparam>
        /// <param name="query">IQuery where the Where clause is being applied</param>
        /// <param name="conditions">Expression condition to filter upon</param>
        /// <param name="parameterName">Type extension of the object</param>
        /// <returns>IQuery which has been filtered upon</returns>
        public static IQueryable<T> Where<T>(this IQueryable<T> query, Expression conditions, string parameterName = "p")
        {
            // Null conditions leave the query unchanged.
            var param = Expression.Parameter(typeof (T), parameterName);

            if (conditions != null)
            {
                // Each GetCondition makes its own parameter, so all of them are bound to this one.
                var lambda  = Expression.Lambda(new ParameterBinder(param).Visit(conditions), param);

                // Queryable.Where is called through the expression tree so that the provider
                // translates the filter instead of running it in memory.
                var whereClauseCall = Expression.Call(
                    typeof(Queryable),
                    "Where",
                    new[] { query.ElementType},
                    query.Expression,
                    lambda);

                query = query.Provider.CreateQuery<T>(whereClauseCall);
            }
            
            return query;
        }

        /// <summary>
        /// Extension to apply ordering to an IQuery
        /// </summary>
        /// <typeparam name="T">Object type being used in the IQuery</typeparam>
        /// <param name="source">IQuery where the OrderBy clause is being applied</param>
        /// <param name="ordering">Property field in the object to order by</param>
        /// <param name="ascending">Sort order</param>
        /// <param name="parameterName">Object type extension</param>
        /// <returns>IQuery whichi has been ordered</returns>
        public static IQueryable<T> OrderBy<T>(this IQueryable<T> source, string ordering, bool ascending = true, string parameterName = "p")
        {
            var type = typeof (T);
            // GetProperty is case-sensitive. An unknown name returns the source unsorted, with no
            // error.
            var property = type.GetProperty(ordering);
            var param = Expression.Parameter(type, parameterName);

            if (property == null)
                return source;

            var propertyAccess = Expression.MakeMemberAccess(param, property);
            var orderByExpr = Expression.Lambda(propertyAccess, param);

            // OrderBy needs two type arguments, the element type and the key type, which here is
            // the property's type.
            var orderByCall = Expression.Call(
                typeof(Queryable),
                ascending ? "OrderBy" : "OrderByDescending",
                new Type[] { type, property.PropertyType },
                source.Expression,
                Expression.Quote(orderByExpr));

            return source.Provider.CreateQuery<T>(orderByCall);
        }

        #region partial objects

        /// <summary>
        /// Add a section to the query condition lamda clause
        /// </summary>
        /// <typeparam name="T">Type being used in the query</typeparam>
        /// <param name="conditionChain">Current condition chain</param>
        /// <param name="propertyName">Property name of the type to query</param>
        /// <param name="criteria">The value to search using the property</param>
        /// <param name="parameterName">Extension of the type being used in the query</param>
        /// <returns>New condition chains</returns>
        public static Expression GetCondition<T>(this Expression conditionChain, string propertyName, string criteria, string parameterName = "p")
        {
            // T is not used; the lookup is always against the Patient properties. An unknown name,
            // or a value that cannot be converted, returns the chain unchanged.
            var properties = new List<PropertyInfo>(typeof(Atlas.Adapter.DataService.Patient).GetProperties());

            var param = Expression.Parameter(typeof(Atlas.Adapter.DataService.Patient), parameterName);

            if (properties.Exist(propertyName))
            {
                var memberExp = Expression.Property(param, propertyName);

                var filter = QueryTools.GetTypeValue(memberExp, criteria);

                // The new term is ORed onto the existing chain, so a row matching any field is
                // selected.
                QueryTools.HandleFieldCriteria(filter, memberExp, ref conditionChain);
            }
            return conditionChain;
        }

        #endregion partial objects

        #region context extensions
        /// <summary>
        /// The context's MergeOption is swapped only for the length of the action and restored in
        /// finally, even if the action throws. The lock is static, so every call to Refresh is
        /// serialized across all contexts.
        /// </summary>
        public static void Refresh(this DataServiceContext context, Action action, MergeOption mergeOption = MergeOption.OverwriteChanges)
        {
            lock (key)
            {
                var previousMergeOption = context.MergeOption;
                context.MergeOption = mergeOption;
                try
                {
                    action();
                }
                finally 
                {
                    context.MergeOption = previousMergeOption;
                }
            }
        }

        private static readonly object key = new object();
        #endregion

        /// <summary>
        /// Puts the given parameter in place of every parameter of its type and name.
        /// </summary>
        private class ParameterBinder : ExpressionVisitor
        {
            private readonly ParameterExpression param;

            public ParameterBinder(ParameterExpression param) { this.param = param; }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                return node.Type == param.Type && node.Name == param.Name ? param : node;
            }
        }
    }
}
