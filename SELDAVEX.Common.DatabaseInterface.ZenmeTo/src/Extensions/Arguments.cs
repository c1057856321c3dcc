/*
 * Parses command-line style tokens into a StringDictionary, whose keys are case-insensitive. Each
 * token is split by a regex on a leading "-", "--" or "/" and on "=". The number of pieces decides
 * whether the token starts a parameter, carries its own value, or is the value of the parameter
 * before it. A parameter with no value is stored as an empty string, and when a name repeats only
 * its first value is kept.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions
{
    public class Arguments
    {
        private readonly StringDictionary parameters;

        public Arguments(IEnumerable<string> args)
        {
            parameters = new StringDictionary();
            // The split is limited to 3 pieces: "--name=value" gives ["", "name", "value"],
            // "-flag" gives ["", "flag"] and "plain" gives ["plain"]. "--a=b=c" gives ["", "a",
            // "b=c"] because the limit keeps any later "=" inside the value.
            var splitter =
                new Regex(@"^-{1,2}|^/|=", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            // Strips one optional single or double quote from each end of a value, so "'abc'"
            // becomes abc.
            var remover =
                new Regex(@"^['""]?(.*?)['""]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            string currentParam = null;
            foreach (var parts in args.Select(txt => splitter.Split(txt, 3)))
            {
                switch (parts.Length)
                {
                    case 1: // Found a value (for the last parameter found (space separator))
                        // A bare token with no pending parameter is dropped.
                        if (currentParam != null)
                        {
                            if (!parameters.ContainsKey(currentParam))
                            {
                                parts[0] = remover.Replace(parts[0], "$1");
                                parameters.Add(currentParam, parts[0]);
                            }
                            currentParam = null;
                        }
                        break;
                    case 2: // Found a parameter? string.Empty if no equal sign value=pair
                        if (currentParam != null)
                        {
                            // A new parameter arrived while the previous one still waited for a
                            // value, so the previous one is stored as a flag with an empty value.
                            if (!parameters.ContainsKey(currentParam)) parameters.Add(currentParam, string.Empty);
                        }
                        currentParam = parts[1];
                        break;
                    case 3: // Found a parameter with a value
                        if (currentParam != null)
                        {
                            if (!parameters.ContainsKey(currentParam)) parameters.Add(currentParam, string.Empty);
                        }
                        currentParam = parts[1];
                        if (!Parameters.ContainsKey(currentParam))
                        {
                            parts[2] = remover.Replace(parts[2], "$1");
                            parameters.Add(currentParam, parts[2]);
                        }
                        currentParam = null;
                        break;
                }
            }
            if (currentParam == null) return;
            if (!parameters.ContainsKey(currentParam)) parameters.Add(currentParam, string.Empty);
        }

        /// <summary>
        /// Yields null for an absent name, so use Contains to tell a missing parameter from an
        /// empty flag.
        /// </summary>
        public string this[string param]
        {
            get
            {
                return (Parameters[param]);
            }
        }

        public StringDictionary Parameters
        {
            get
            {
                return parameters;
            }
        }

        public bool Contains(string param)
        {
            return (parameters.ContainsKey(param));
        }
    }
}
