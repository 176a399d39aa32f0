/*
 * Treats two RefBuyerNCmpAdressCls records as equal whenever their EmailID values match, ignoring
 * every other field.
 */
using WindowPosPL;

namespace VellaZa.Pages
{
    class ItemEqualityComparerN : System.Collections.Generic.IEqualityComparer<RefBuyerNCmpAdressCls>
    {
        public bool Equals(RefBuyerNCmpAdressCls x, RefBuyerNCmpAdressCls y)
        {
            return x.EmailID == y.EmailID;
        }

        public int GetHashCode(RefBuyerNCmpAdressCls obj)
        {
            // Hashing the field that Equals compares keeps equal records in the same hash bucket.
            return obj.EmailID.GetHashCode();
        }
    }
}
