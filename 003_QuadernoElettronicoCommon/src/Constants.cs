/*
 * Holds the five class-name strings that Licence and Permissions compare against to pick which of
 * their Classe1 to Classe5 flags applies.
 */
namespace QuadernoElettronico.Common
{
    public class Constants
    {
        public Constants()
        {            
        }

        public static string CLASSE_PRIMA = "CLASSE PRIMA";
        public static string CLASSE_SECONDA = "CLASSE SECONDA";
        public static string CLASSE_TERZA = "CLASSE TERZA";
        public static string CLASSE_QUARTA = "CLASSE QUARTA";
        public static string CLASSE_QUINTA = "CLASSE QUINTA";
    }
}
