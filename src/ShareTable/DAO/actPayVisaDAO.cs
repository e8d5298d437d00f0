/*
 * Finds one actPayVisa by its ten-part key, reordering the arguments into the configured key
 * order; returns null when no row matches.
 */
using DBModel;

namespace ShareTable.DAO
{
    public class actPayVisaDAO : baseDAO<actPayVisa>
    {
        public actPayVisa getData(int acmNo, short acmNo1, short acmNo2, short acmYear, short acpPayNo, short acpPayYear, short acvNo, short acvNo1, short acvNo2, short acvSubNo)
        {
            return db.actPayVisa.Find(acmYear, acmNo, acvNo, acmNo1, acvNo1, acmNo2, acvNo2, acpPayYear, acpPayNo, acvSubNo);
        }
    }
}
