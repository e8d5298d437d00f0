/*
 * Finds one actPay1 by its full key, passing values in the key order DBModelContext configures;
 * returns null when no row matches.
 */
using DBModel;

namespace ShareTable.DAO
{
    public class actPay1DAO : baseDAO<actPay1>
    {
        public actPay1 getData(int acmNo, short acmYear, short acpPayNo, short acpPayNo1, short acpPayYear)
        {
            return db.actPay1.Find(acmYear, acmNo, acpPayYear, acpPayNo, acpPayNo1);
        }
    }
}
