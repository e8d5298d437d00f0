/*
 * Declares an entity class with no properties, which DBModelContext does not register.
 */
namespace DBModel
{
    public class tsbReceipt
    {
    }
}
