/*
 * Retry helpers that run an Action until it succeeds, plus a guard that turns a null sequence into
 * an empty one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions
{
    internal static class QueryExtension
    {
        /// <summary>
        /// Every exception is swallowed. A retryCount of 3 allows three attempts with a sleep after
        /// each failure, and 0 or 1 allows one. If all attempts fail it returns without error.
        /// </summary>
        public static void TryRepeat(this Action action, int retryCount, TimeSpan delay)
        {
            do
            {
                try
                {
                    action();
                    return;
                }
                catch (Exception)
                {
                    Thread.Sleep(delay);
                }
            } while (--retryCount > 0);
        }

        public static void TryRepeat(this Action action, Func<Exception, bool> failAction)
        {
            do
            {
                try
                {
                    action();
                    return;
                }
                catch (Exception ex)
                {
                    // continue jumps to the while (true) test, so the action runs again as long as
                    // failAction returns true. A false result ends the loop and drops the
                    // exception.
                    if (failAction(ex)) continue;
                }
                break;
            } while (true);
        }

        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }
    }
}
