/*
 * Subclass of ERPV3DravoZo90 that inherits all of its members and adds nothing.
 */
namespace DBUtility.WEBEditionName
{
    public class ERPV3DravoZo91 : ERPV3DravoZo90
    {
        
    }
}
