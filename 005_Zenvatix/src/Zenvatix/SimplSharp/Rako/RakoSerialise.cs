/*
 * Turns outgoing Rako messages into compact JSON and incoming text into the matching message type.
 * Deserialise reads the text once as RakoApiBase to learn "name", then parses it again as the
 * concrete class for that name. Failures are logged and give an empty string or null instead of an
 * exception.
 */
namespace Zenvatix.SimplSharp.Rako
{
    using System;
    using Newtonsoft.Json;
    using Zenvatix.SimplSharp.Rako.RakoHttp;
    using Newtonsoft.Json.Converters;

    public static class RakoSerialise
    {
        /// <summary>
        /// Built once in the static constructor: null properties are omitted and enums are written
        /// as their names.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSettings;

        static RakoSerialise()
        {
            JsonSettings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                Converters = { new StringEnumConverter() }
            };
        }

        public static string Serialise(RakoApiBase msg)
        {
            try
            {
                return JsonConvert.SerializeObject(msg, Formatting.None, JsonSettings);
            }
            catch (Exception ex)
            {
                galvaTia.Log.LogError("RakoSerialise", "Serialise", "Rako serialisation error: " + ex.Message);
                return string.Empty;
            }
        }

        public static RakoApiBase Deserialise(string json)
        {
            // Text that starts with "ERR" is not JSON, so it is logged and dropped before any
            // parsing.
            if (json.StartsWith("ERR"))
            {
                galvaTia.Log.LogError("RakoSerialise", "Deserialise", "Rako Error: {0}", json);
                return null;
            }

            try
            {
                // The first pass only needs "name"; for example {"name":"tracker",...} is then
                // parsed again as RakoTrackerFeedback.
                RakoApiBase ret = JsonConvert.DeserializeObject<RakoApiBase>(json);
                switch (ret.Name)
                {
                    // A "connected" reply needs no more fields, so the base object is returned as
                    // it is.
                    case "connected":
                        return ret;

                    case "error":
                        return JsonConvert.DeserializeObject<RakoError>(json);

                    case "feedback":
                        return JsonConvert.DeserializeObject<RakoFeedback>(json);

                    case "query_LEVEL":
                        return JsonConvert.DeserializeObject<RakoQueryLevelFeedback>(json);

                    case "tracker":
                        return JsonConvert.DeserializeObject<RakoTrackerFeedback>(json);

                    // Echoes of "send" messages give null like unknown names do, but without a
                    // warning.
                    case "send":
                        return null;

                    default:
                        galvaTia.Log.LogWarning("RakoSerialise", "Deserialise", "Rako deserialisation error: '{0}' is not handled: '{1}'", ret.Name, json);
                        return null;
                }
            }
            catch (Exception ex)
            {
                galvaTia.Log.LogError("RakoSerialise", "Deserialise", "Rako deserialisation error: '{0}': {1}", json, ex.Message);
                return null;
            }
        }
    }
}
