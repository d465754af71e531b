/*
 * Maps a data-type name to the DAO factory that serves it. Every recognised name yields a new
 * AccessDaoFactory, so the switch only decides whether a factory is returned at all.
 */
namespace ActionService
{
    
    /// <summary>Handles which Dao to search</summary>
    public class DaoFactories
    {

        /// <summary>
        /// This method gets the instance of a specific DaoFactory and returns it</summary>
        /// <param name="dataFactory"></param>
        /// <returns>DaoFactory</returns>
        public static DaoFactory GetFactory(string dataFactory)
        {
            // Matching is exact and case-sensitive, so "iso15693" or a name with trailing spaces
            // falls through. A null name matches no case and does not throw.
            switch (dataFactory)
            {
                case "Rwd":
                    {
                        // A new factory instance is created on each call; nothing is cached
                        // between lookups.
                        return new AccessDaoFactory();
                    }
                case "Sam":
                    {
                        return new AccessDaoFactory();
                    }
                case "Mfp":
                    {
                        return new AccessDaoFactory();
                    }
                case "Mfc":
                    {
                        return new AccessDaoFactory();
                    }
                case "Ulc":
                    {
                        return new AccessDaoFactory();
                    }
                case "Des":
                    {
                        return new AccessDaoFactory();
                    }
                case "TypeB":
                    {
                        return new AccessDaoFactory();
                    }
                case "ISO15693":
                    {
                        return new AccessDaoFactory();
                    }
                case "IsoLayers":
                    {
                        return new AccessDaoFactory();
                    }
                case "EPCUID":
                    {
                        return new AccessDaoFactory();
                    }
                case "ICODE":
                    {
                        return new AccessDaoFactory();
                    }
                case "NTAG":
                    {
                        return new AccessDaoFactory();
                    }
                case "IDentity":
                    {
                        return new AccessDaoFactory();
                    }

            }
            // Unknown names, including null, end here, so callers must check the result for null
            // before using it.
            return null;
        }

    }
}
