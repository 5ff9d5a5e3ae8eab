/*
 * Carries the two values of a challenger request, a byte-sized challenger id and a practice flag,
 * both set by the constructor and left public.
 */
namespace CalvoTra.DuelingBlades.MainMenu.CM
{
    public class CM_REQUEST_CHALLENGER_TEMPLATE : CalvoTra.UnityCommons.Network.Client.IClientPacketTemplate
    {
        public byte ChallengerId;
        public bool Practice;
        public CM_REQUEST_CHALLENGER_TEMPLATE(byte challengerId, bool practice)
        {
            ChallengerId = challengerId;
            Practice = practice;
        }
    }
}
