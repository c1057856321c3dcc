/*
 * Builds filter expressions over Patient properties from text criteria for dynamic searches.
 * GetCondition finds a property by name, GetTypeValue turns the criterion text into a typed
 * constant or null, and HandleFieldCriteria drops a null constant and otherwise joins the
 * comparison from GetExpression onto a running condition. Conditions built here carry their own
 * parameter, and the Where extension only rebinds parameters of the same type and name to its own,
 * so their parameter names must agree.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace ZALNERO.Database.AtlasDatabase.Query
{
    internal class QueryTools
    {
        /// <summary>
        /// Returns null rather than throwing when the text can't become the member's type, so
        /// callers drop that criterion instead of failing the search.
        /// </summary>
        public static ConstantExpression GetTypeValue(MemberExpression memberAccess, string value)
        {
            try
            {
                if (memberAccess.Type.IsGenericType && memberAccess.Type.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    // An empty criterion on a nullable member yields no filter at all, not a
                    // comparison with null.
                    if (string.IsNullOrEmpty(value))
                    {
                        return null;
                    }

                    // Any text containing "null" in any case gives a null constant. Otherwise
                    // "true" converts to true, while "yes" throws FormatException and ends as null
                    // below.
                    if (memberAccess.Type == typeof(Nullable<bool>))
                        return Expression.Constant(value.IndexOf("Null", StringComparison.OrdinalIgnoreCase) >= 0 ? (bool?)null : value.To<bool?>() , typeof(Nullable<bool>));

                    if (memberAccess.Type == typeof(Nullable<Int32>))
                        return Expression.Constant(value.To<Int32?>(), typeof(Nullable<Int32>));

                    // Nullable members other than bool and int get no filter.
                    return null;
                }
                return Expression.Constant(Convert.ChangeType(value, memberAccess.Type));
            }
            catch (Exception e)
            {
                // These are the conversion failures, such as "abc" for an int member; any other
                // exception still propagates.
                if (e is InvalidCastException || e is OverflowException || e is ArgumentNullException || e is FormatException)
                    return null;
                throw;
            }
        }

        public static Expression GetExpression(MemberExpression memberAccess, ConstantExpression filter)
        {
            //This is kinda strange, in the begining of the Equal function
            //we have to extra evaluate if the filter type is a string.
            //this is because we do a "startswith" evaluation for the string
            //compare, In the odata wire format version < 3 there is not support
            //for the startswith function.
            if (filter.Type == typeof(string))
            {
                // The null check comes first so AndAlso stops before IndexOf would run on a null
                // value.
                var filterNotNull = Expression.NotEqual(memberAccess, Expression.Constant(null, typeof(string)));
                // IndexOf equal to 0 is a prefix match: filter "Sm" matches "Smith" but not
                // "Asmith".
                var filterEqual = Expression.Equal(
                                                            Expression.Call
                                                                (
                                                                memberAccess,
                                                                typeof(string).GetMethod("IndexOf", new[] { typeof(string) }),
                                                                new Expression[] { filter }
                                                                ),
                                                            Expression.Constant(0, typeof(int))
                                                );
                return Expression.AndAlso(filterNotNull, filterEqual);
            }

            return Expression.Equal(memberAccess, filter);
        }

        public static void HandleFieldCriteria (ConstantExpression filter, MemberExpression memberAccess, ref Expression resultCondition)
        {
            if (filter == null)
                return;

            var conditionJoin = GetExpression(memberAccess, filter);
            // The first criterion starts the chain and later ones are joined with Or, so a row
            // passes if any one criterion matches.
            resultCondition = (resultCondition != null) ? Expression.Or(resultCondition, conditionJoin) : conditionJoin;
        }

        public static Expression GetCondition<T>(string propertyName, string criteria, Expression conditionChain = null, string parameterName = "p")
        {
            var properties = new List<PropertyInfo>(typeof(Atlas.Adapter.DataService.Patient).GetProperties());
            Expression condition = null;
            var param = Expression.Parameter(typeof(Atlas.Adapter.DataService.Patient), parameterName);

            if (properties.Exist(propertyName))
            {
                var memberExp = Expression.Property(param, propertyName);

                var filter = QueryTools.GetTypeValue(memberExp, criteria);

                QueryTools.HandleFieldCriteria(filter, memberExp, ref condition);
            }

            // Null when the property name is unknown or the criterion could not be converted.
            return condition;
        }
    }
}
