/*
 * Immutable value object carrying an app ID and three optional tokens, set once in the constructor
 * and exposed through read-only properties.
 */
using UnityEngine;

namespace ValnoNor.Appstore
{
    public class AppstoreGameDataVO
    {
        private int _appID;
        private string _campaignToken = string.Empty;
        public string campaignToken
        {
            get { return _campaignToken; }
        }

        private string _affiliateToken = string.Empty;
        public string affiliateToken
        {
            get { return _affiliateToken; }
        }

        private string _providerToken = string.Empty;
        public string providerToken
        {
            get { return _providerToken; }
        }

        /// <summary>
        /// Omitted tokens default to empty strings, and an explicit null is stored as given.
        /// </summary>
        public AppstoreGameDataVO(int appID, string campaignToken="", string affiliateToken="", string providerToken="")
        {
            _appID = appID;
            _campaignToken = campaignToken;
            _affiliateToken = affiliateToken;
            _providerToken = providerToken;
        }

        public int appID
        {
            get{ return _appID; }
        }

        /// <summary>
        /// Builds a one-line summary for logging, e.g. new AppstoreGameDataVO(7, "c", "a", "p")
        /// gives "appID: 7, campaignToken: c, affiliateToken: a, providerToken: p".
        /// </summary>
        public override string ToString ()
        {
            string s = "appID: " + appID + 
                       ", campaignToken: " + campaignToken + 
                       ", affiliateToken: " + affiliateToken +
                       ", providerToken: " + providerToken;
            return s;
        }
    }
}
