/*
 * Wraps an RTData record as the base for packet types, and packs arrays of such objects into one
 * RTData and back, with the count at key 1 and the elements from key 2 on.
 */
using GameSparks.RT;
using System;
using System.Collections.Generic;

namespace BrivaRo
{
    public abstract class GSRTParser
    {
        protected RTData m_Data;

        public abstract RTData ToRTData();

        public GSRTParser()
        {
            m_Data = new RTData();
        }

        public GSRTParser(RTData lData)
        {
            m_Data = lData;
        }

        public static RTData PackArrayOfObjects<T>(T[] lArray) where T : GSRTParser
        {
            if (lArray == null)
                return null;

            RTData lArrayRoot = new RTData();
            // Key 1 holds the count, so element i goes at key i+2; a 3-element array fills keys 2,
            // 3 and 4.
            lArrayRoot.SetInt(1, lArray.Length);

            uint lKey = 1;
            while (lKey <= lArray.Length)
            {
                lArrayRoot.SetData(lKey + 1, lArray[lKey - 1].ToRTData());
                lKey++;
            }

            return lArrayRoot;
        }

        public static T[] UnpackArrayOfObjects<T>(RTData lArrayRoot, Func<RTData, T> lObjectConverter) where T : GSRTParser
        {
            if (lArrayRoot == null)
                return null;

            // A missing or negative count gives an empty array rather than null.
            int lCount = lArrayRoot.GetInt(1) ?? 0;
            if (lCount < 0)
                lCount = 0;

            List<T> lList = new List<T>();

            uint lKey = 1;
            while (lKey <= lCount)
            {
                RTData lObjectData = lArrayRoot.GetData(lKey + 1);

                // Reading stops at the first missing entry, so the result can be shorter than the
                // stored count.
                if (lObjectData == null)
                    break;
                else
                lList.Add(lObjectConverter(lObjectData));

                lKey++;
            }

            return lList.ToArray();
        }
    }
}
