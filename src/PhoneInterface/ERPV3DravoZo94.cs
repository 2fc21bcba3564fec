namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Version 94 of the V3 phone interface: everything of ERPV3DravoZo93, nothing overridden.
    /// </summary>
    public class ERPV3DravoZo94 : ERPV3DravoZo93
    {
    }
}
