/*
 * Finds one tsbPayDtl by its seven-part key; the casts to short match the key property types,
 * since Find rejects values of any other type.
 */
using DBModel;

namespace ShareTable.DAO
{
    public class tsbPayDtlDAO : baseDAO<tsbPayDtl>
    {
        public tsbPayDtl getData(int tsbYear, int tsbApplyNo, int tsbApplySeq, int tsbDecideNo, int tsbDecideSeq, int tsbPayYear, int tsbPayNo)
        {
            return db.tsbPayDtl.Find((short)tsbYear, tsbApplyNo, tsbApplySeq, (short)tsbDecideNo, (short)tsbDecideSeq, (short)tsbPayYear, tsbPayNo);
        }
    }
}
