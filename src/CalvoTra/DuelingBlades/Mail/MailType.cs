/*
 * Kinds of mail: item, gold, XP or AP.
 */
namespace CalvoTra.DuelingBlades.Mail
{
    public enum MailType
    {
        ITEM, GOLD, XP, AP
    }
}
