/*
 * BonusData describes one bonus entry: an integer type, start and end times, an image URL,
 * messages, a description, and the eventBonus and specialCharacter arrays. imgUrl, description and
 * displayMessage start as empty strings; message and secondMessage start as null.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class BonusData
    {
        public int type;
        public int startTime;
        public int endTime;
        public string imgUrl = string.Empty;
        public string message;
        public string secondMessage;
        public string description = string.Empty;
        public string[] eventBonus;
        public string displayMessage = string.Empty;
        public int[] specialCharacter;
    }
}
