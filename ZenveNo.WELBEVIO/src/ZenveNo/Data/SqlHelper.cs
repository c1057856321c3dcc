using System;
using System.Text;
using System.Globalization;

namespace ZenveNo.Data
{
    /// <summary>
    /// Generate standard SQL code from types.
    /// </summary>
    public class SqlHelper : MarshalByRefObject
    {
        /// <summary>
        /// Search type.
        /// </summary>
        public enum SearchType 
        {
            /// <summary>
            /// And left widlcard.
            /// </summary>
            AndLeftWildCard,
            /// <summary>
            /// And right widlcard.
            /// </summary>
            AndRightWildCard,
            /// <summary>
            /// And both widlcard.
            /// </summary>
            AndBothWildCard,
            /// <summary>
            /// And no widlcard.
            /// </summary>
            AndNoWildCard,
            /// <summary>
            /// Or left widlcard.
            /// </summary>
            OrLeftWildCard,
            /// <summary>
            /// Or right widlcard.
            /// </summary>
            OrRightWildCard,
            /// <summary>
            /// Or both widlcard.
            /// </summary>
            OrBothWildCard,
            /// <summary>
            /// Or no widlcard.
            /// </summary>
            OrNoWildCard,
        };

        /// <summary>
        /// Convert a string to safe SQL.
        /// </summary>
        /// <param name="field">The table field to compare the string with.</param>
        /// <param name="search">the string to escape.</param>
        /// <param name="type">The search type.</param>
        /// <returns>The safe string.</returns>
        protected virtual string SqlStringSearch( String field, String search, SearchType type )
        {
            if ( search != null )
            {
                search = search.Trim();
            
                if ( search.Length > 0 && String.Compare( search, "null", true, CultureInfo.InvariantCulture ) != 0 )
                {
                    int i = 0;
                    StringBuilder sb = new StringBuilder();

                    sb.Append( "(" );

                    // An exact search compares the whole text; the others take each word, empty ones
                    // skipped, and match the words after the first anywhere in the field.
                    string[] words = ( type == SearchType.AndNoWildCard || type == SearchType.OrNoWildCard ) ? new string[] { search } : search.Split( new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries );

                    foreach( string s in words )
                    {
                        // Find out if it is the first item we are going to add.
                        if ( i > 0 )
                        {
                            if ( type == SearchType.AndBothWildCard || type == SearchType.AndLeftWildCard || type == SearchType.AndRightWildCard )
                            {
                                sb.Append( "AND " );
                            } 
                            else
                            {
                                sb.Append( "OR " );
                            }

                            sb.Append( field + " LIKE N'%" + s.Replace( "'", "''" ) + "%' " ); // Use N' to search in internationalized text fields.
                        } 
                        else
                        {
                            if ( type == SearchType.AndLeftWildCard || type == SearchType.OrLeftWildCard ) // Only LeftWildCard requested.
                            {
                                sb.Append( field + " LIKE N'%" + s.Replace( "'", "''" ) + "' " ); // Use N' to search in internationalized text fields.
                            }

                            if ( type == SearchType.AndRightWildCard || type == SearchType.OrRightWildCard ) // Only RightWildCard requested.
                            {
                                sb.Append( field + " LIKE N'" + s.Replace( "'", "''" ) + "%' " ); // Use N' to search in internationalized text fields.
                            }

                            if ( type == SearchType.AndBothWildCard || type == SearchType.OrBothWildCard ) // Both-options requested.
                            {
                                sb.Append( field + " LIKE N'%" + s.Replace( "'", "''" ) +"%' " ); // Use N' to search in internationalized text fields.
                            }

                            if ( type == SearchType.AndNoWildCard || type == SearchType.OrNoWildCard ) // No wildcard requested.
                            {
                                sb.Append( field + " = N'" + s.Replace( "'", "''" ) + "' " ); // Use N' to search in internationalized text fields.
                            }
                        }
                    
                        i++;
                    }

                    sb.Append( ") " );

                    return "AND " + sb;
                }
            }

            return "";
        }

        /// <summary>
        /// Convert a string to safe SQL.
        /// </summary>
        /// <param name="text">The string to escape.</param>
        /// <returns>The safe string.</returns>
        protected virtual string SafeString( String text )
        {
            if ( text == null  ) return "null";

            if ( text.Length > 0 )
            {
                return "N'" + text.Replace( "'", "''" ) + "'"; // Use N' to search in internationalized text fields.
            }
            return "null";
        }

        /// <summary>
        /// Convert a string to a safe SQL representation of it as a DateTime.
        /// </summary>
        /// <param name="date">The string to format.</param>
        /// <returns>A safe SQL string of the DateTime.</returns>
        protected virtual string SafeDateTime( String date )
        {
            if ( date != null && date.Length > 0 )
            {
                DateTime dtTmp = Convert.ToDateTime( date, CultureInfo.InvariantCulture );

                string strTmp = dtTmp.ToString("yyyyMMddHHmmss",DateTimeFormatInfo.InvariantInfo);

                return "'" + strTmp + "'";
            }

            return "null";
        }

        /// <summary>
        /// Convert a string to a safe SQL representation of it as a DateTime.
        /// </summary>
        /// <param name="date">The string to format.</param>
        /// <param name="escape">If the date should be enclosed in quotes.</param>
        /// <returns>A safe SQL string of the DateTime.</returns>
        protected virtual string SafeDateTime( String date, bool escape )
        {
            if ( date != null && date.Length > 0 )
            {
                DateTime dtTmp = Convert.ToDateTime( date, CultureInfo.InvariantCulture );

                string strTmp = dtTmp.ToString("yyyyMMddHHmmss",DateTimeFormatInfo.InvariantInfo);

                if (escape)
                {
                    return "'" + strTmp + "'";
                }
                else
                {
                    return strTmp;
                }
            }

            return "null";
        }

        /// <summary>
        /// Convert a date of the format "yyyyMMddHHmmss" to an invariant date string.
        /// </summary>
        /// <param name="date">The date to convert.</param>
        /// <returns>The date as an invariant string.</returns>
        protected virtual string ToDateTime( String date )
        {
            try
            {
                DateTime dt;

                DateTime.TryParseExact(date, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);

                return dt.ToString(CultureInfo.InvariantCulture);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Format a integer.
        /// </summary>
        /// <param name="i">Integer to format.</param>
        /// <returns>The formatted integer as a string.</returns>
        protected virtual string SafeInt( int i )
        {
            return i.ToString( CultureInfo.InvariantCulture );
        }

        /// <summary>
        /// Format a Boolean.
        /// </summary>
        /// <param name="bit">Boolean to format.</param>
        /// <returns>The formatted bit as a string.</returns>
        protected virtual string SafeBoolean( bool bit )
        {
            if ( bit ) return "1";

            return "0";
        }

        /// <summary>
        /// Format a Boolean.
        /// </summary>
        /// <param name="bit">Boolean to format.</param>
        /// <returns>The formatted bit as a string.</returns>
        protected virtual string SafeBoolean( bool? bit )
        {
            if ( bit == null )
            {
                return "null";
            }
            else
            {
                if ( !bit.Value ) return "0";
                
                return "1";
            }
        }

        /// <summary>
        /// Format a UID.
        /// </summary>
        /// <param name="identifier">UID to format.</param>
        /// <returns>The formatted UID as a string.</returns>
        protected virtual string SafeUID( String identifier )
        {
            if ( identifier == null ) return "null";

            if ( identifier.Length == 36 || identifier.Length == 38 )
            { // Uniqueidentifier is able to have 36 or 38 characters.
                if ( identifier.Length == 36 ) // Don's have to include {}
                {
                    return "'" + identifier.Replace( "'", "''") + "'";
                }
                    
                if ( identifier.Length == 38 && identifier.StartsWith("{") && identifier.EndsWith("}") ) // Has to include {}
                {
                    return "'" + identifier.Replace( "'", "''") + "'";
                }
            }

            return "null";
        }
    }
}
