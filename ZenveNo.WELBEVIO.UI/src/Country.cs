/*
 * Holds a country's display name paired with a locale identifier (LCID). ToString returns only the
 * name, so a list control showing Country objects displays the name while the LCID stays attached
 * to the item.
 */
namespace ZenveNo.WELBEVIO
{
	/// <summary>
	/// Summary description for Country.
	/// </summary>
	internal class Country
	{
        // Nome do país
        string countryName;
        // Localization Code ID (LCID) 
        int intLCID;
        
        public string Name
        {
            get
            {
                return countryName;
            }
            set
            {
                countryName = value;
            }
        }

        public int LCID
        {
            get
            {
                return intLCID;
            }
            set
            {
                intLCID = value;
            }
        }


        public Country()
        {
        }

        public Country(string name, int lcid)
        {
            countryName = name;
            intLCID = lcid;
        }

        /// <summary>
        /// Returns null when the parameterless constructor was used and Name was never set.
        /// </summary>
        public override string ToString()
        {
            return countryName;
        }



		}

}
