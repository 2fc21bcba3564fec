/*
 * Subclass of ERPV3DravoZo90 that adds only an empty public constructor.
 */
namespace DBUtility.WEBEditionName
{
    public class ERPV3DravoZo96 : ERPV3DravoZo90
    {
        public ERPV3DravoZo96()
        {
        }
    }
}
