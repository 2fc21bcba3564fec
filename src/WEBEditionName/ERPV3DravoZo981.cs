/*
 * Internal subclass of ERPV3DravoZo90, visible only inside this assembly, with an empty
 * constructor.
 */
namespace DBUtility.WEBEditionName
{
    internal class ERPV3DravoZo981 : ERPV3DravoZo90
    {
        public ERPV3DravoZo981()
        {
        }

    }
}
