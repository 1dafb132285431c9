/*
 * Shared fields that many Data classes in this document inherit by deriving from BaseData: an
 * error message, a URL, two flags and a survey hash, which is empty by default.
 */
namespace GameJSON
{
    public class BaseData
    {
        public string error_message;
        public string url;
        public int userSubNameAquired;
        public bool showRateDialog;
        public bool progressMissionComplete;
        public string surveyHash = string.Empty;
    }
}
