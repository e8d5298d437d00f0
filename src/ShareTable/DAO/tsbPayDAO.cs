/*
 * Finds one tsbPay by key; the short casts are needed because Find requires each value to have its
 * key property's type.
 */
using DBModel;

namespace ShareTable.DAO
{
    public class tsbPayDAO : baseDAO<tsbPay>
    {
        public tsbPay getData(int tsbYear, int tsbApplyNo, int tsbDecideNo, int tsbPayYear, int tsbPayNo)
        {
            return db.tsbPay.Find((short)tsbYear, tsbApplyNo, (short)tsbDecideNo, (short)tsbPayYear, tsbPayNo);
        }
    }
}
