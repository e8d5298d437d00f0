/*
 * Finds one actPay by its four-part key in the configured key order, or null when no row matches.
 */
using DBModel;

namespace ShareTable.DAO
{
    public class actPayDAO : baseDAO<actPay>
    {
        public actPay getData(int acmNo, short acmYear, short acpPayNo, short acpPayYear)
        {
            return db.actPay.Find(acmYear, acmNo, acpPayYear, acpPayNo);
        }
    }
}
