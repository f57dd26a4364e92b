/*
 * Wraps a response that carries an array of store fronts, written to and read from a JSON-style
 * dictionary.
 */
using EvneDor;
using System.Collections.Generic;

namespace EvneDor.Store.Core
{
    public class GetStoreFrontsResponse : FuzzNetResponse
    {
        public StoreFront[] StoreFronts;

        protected override void SerialiseMembers(Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);

            // This key is written after the base call, so it replaces any $classname the base
            // class put in the dictionary.
            json["$classname"] = "EvneDor.Store.Core.GetStoreFrontsResponse";
            json["StoreFronts"] = StoreFronts;
        }

        public override void Deserialise(Dictionary<string, object> json)
        {
            // The StoreFronts list is read as generic objects and then converted element by
            // element into StoreFront instances.
            StoreFronts = json.GetValueOrDefault<List<object>>("StoreFronts").SafelyToArray<object>().ConvertArray<StoreFront>();

            base.Deserialise(json);
        }
    }
}
