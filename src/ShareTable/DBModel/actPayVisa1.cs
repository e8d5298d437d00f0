/*
 * An actPayVisa with two extra key columns, acpPayNo1 and acvSubNo1.
 */
namespace DBModel
{
    public class actPayVisa1 : actPayVisa
    {
        public short acpPayNo1 { get; set; }
        public short acvSubNo1 { get; set; }
    }
}
