using System.Collections.Generic;
using Newtonsoft.Json;
using Play;

namespace quameLiaClient.WebSocket
{
    public enum Method
    {
        Data
    }

    public static class Globals
    {
        /// <summary>
        /// Data asks the API (route api/data, against the API address) for its data: the answer is
        /// kept as JSON text in quameLia.APIData, and Games.bGotAPI tells that it came.
        /// </summary>
        public static void API(Method method)
        {
            APIRequest request = new APIRequest("api/data");
            Dictionary<string, object> answer = request.Fetch();
            if (request.Success())
            {
                quameLia.APIData = JsonConvert.SerializeObject(answer);
                Games.bGotAPI = true;
            }
        }
    }
}
