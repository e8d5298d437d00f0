/*
 * Finds one actPayVisa1 by its twelve-part key; the arguments are reordered to the key order set
 * in DBModelContext, and the result is null when no row matches.
 */
using DBModel;

namespace ShareTable.DAO
{
    public class actPayVisa1DAO : baseDAO<actPayVisa1>
    {
        public actPayVisa1 getData(int acmNo, short acmNo1, short acmNo2, short acmYear, short acpPayNo, short acpPayNo1, short acpPayYear, short acvNo, short acvNo1, short acvNo2, short acvSubNo, short acvSubNo1)
        {
            return db.actPayVisa1.Find(acmYear, acmNo, acvNo, acmNo1, acvNo1, acmNo2, acvNo2, acpPayYear, acpPayNo, acvSubNo, acpPayNo1, acvSubNo1);
        }
    }
}
